/*
 * Stand-in for the native real-time-call library nrtc.dll, which can't be had here: a network
 * and device engine is not rebuilt. It exports the functions that the project calls, with the
 * enum numbers of src/Nrtc/NrtcDefines.cs, keeps what it is given, and reports the session
 * status from a thread of its own, after the call has returned, as an engine does.
 * Built as libnrtc.so, which Mono loads for DllImport("nrtc.dll").
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

typedef void (*session_status_cb)(const char *json, void *user_data);
typedef void (*start_device_cb)(int type, int ret, const char *json_extension, void *user_data);
typedef void (*device_status_cb)(int type, uint32_t status, const char *device_path,
                                 const char *json_extension, void *user_data);
typedef void (*video_data_cb)(uint64_t time, const void *data, uint32_t size, uint32_t width,
                              uint32_t height, const char *json_extension, void *user_data);

enum { DEVICE_TYPES = 3 }; /* kNIMDeviceTypeAudioIn, kNIMDeviceTypeAudioOutChat, kNIMDeviceTypeVideo */

static session_status_cb session_cb;
static void *session_user_data;
static int started[DEVICE_TYPES];
static device_status_cb status_cbs[DEVICE_TYPES];
static void *status_user_data[DEVICE_TYPES];
static video_data_cb video_cbs[2]; /* [0] received, [1] capture */
static void *video_user_data[2];
static uint8_t volume[2]; /* [0] playback, [1] capture */

struct report {
    session_status_cb cb;
    void *user_data;
    const char *json;
};

static void *report_thread(void *arg)
{
    struct report *r = arg;
    r->cb(r->json, r->user_data);
    free(r);
    return NULL;
}

static void report_later(const char *json)
{
    pthread_t thread;
    struct report *r;

    if (session_cb == NULL)
        return;
    r = malloc(sizeof *r);
    r->cb = session_cb;
    r->user_data = session_user_data;
    r->json = json;
    if (pthread_create(&thread, NULL, report_thread, r) == 0)
        pthread_detach(thread);
    else
        free(r);
}

int nrtc_init(const char *app_key, const char *log_dir, int accept, const char *json_extension)
{
    return 1;
}

void nrtc_cleanup(const char *json_extension)
{
    session_cb = NULL;
}

uint64_t nrtc_chat_join_channel(int mode, const char *token, const char *channel_name, int64_t uid,
                                const char *json_info, session_status_cb cb, void *user_data)
{
    session_cb = cb;
    session_user_data = user_data;
    report_later("{\"login\":{}}");
    return 0;
}

void nrtc_chat_leave_channel(void)
{
    report_later("{\"logout\":{}}");
    session_cb = NULL;
}

void nrtc_dev_start_device(int type, const char *device_path, uint32_t fps,
                           const char *json_extension, start_device_cb cb, void *user_data)
{
    if (type >= 0 && type < DEVICE_TYPES)
        started[type] = 1;
    if (cb != NULL)
        cb(type, 1, "", user_data);
}

void nrtc_dev_end_device(int type, const char *json_extension)
{
    if (type >= 0 && type < DEVICE_TYPES)
        started[type] = 0;
}

void nrtc_dev_add_device_status_cb(int type, device_status_cb cb, void *user_data)
{
    if (type >= 0 && type < DEVICE_TYPES) {
        status_cbs[type] = cb;
        status_user_data[type] = user_data;
    }
}

void nrtc_dev_remove_device_status_cb(int type)
{
    if (type >= 0 && type < DEVICE_TYPES)
        status_cbs[type] = NULL;
}

void nrtc_dev_set_video_data_cb(int capture, const char *json_extension, video_data_cb cb, void *user_data)
{
    video_cbs[capture != 0] = cb;
    video_user_data[capture != 0] = user_data;
}

void nrtc_dev_set_audio_volumn(uint8_t volumn, int capture)
{
    volume[capture != 0] = volumn;
}

uint8_t nrtc_dev_get_audio_volumn(int capture)
{
    return volume[capture != 0];
}
