/*
 * Stand-in for winmm's sndPlaySoundA, which Raylib.IO's WaveFile calls on Windows, for Mono on
 * Linux, where this machine has no sound output. Built into libwinmm.dll.so beside the assemblies,
 * where Mono finds it for DllImport("winmm.dll").
 *
 * It returns 1 for a readable RIFF/WAVE file and 0 otherwise. Without SND_ASYNC it returns only
 * after the sound's duration, taken from the header (data size / byte rate), as playing it would.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <errno.h>
#include <time.h>

#define SND_ASYNC 0x1

static uint32_t le32(const unsigned char *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24);
}

int sndPlaySoundA(const char *file, int flags)
{
    unsigned char hdr[12], chunk[8], fmt[16];
    uint32_t byteRate = 0, dataSize = 0, size;
    int haveData = 0;
    FILE *f;

    if (file == NULL || (f = fopen(file, "rb")) == NULL) return 0;
    if (fread(hdr, 1, 12, f) != 12 || memcmp(hdr, "RIFF", 4) || memcmp(hdr + 8, "WAVE", 4)) {
        fclose(f);
        return 0;
    }
    while (!haveData && fread(chunk, 1, 8, f) == 8) {
        size = le32(chunk + 4);
        if (!memcmp(chunk, "fmt ", 4) && size >= 16 && fread(fmt, 1, 16, f) == 16) {
            byteRate = le32(fmt + 8);
            size -= 16;
        } else if (!memcmp(chunk, "data", 4)) {
            dataSize = size;
            haveData = 1;
            break;
        }
        if (fseek(f, (long)(size + (size & 1)), SEEK_CUR) != 0) break;
    }
    fclose(f);
    if (!haveData || byteRate == 0) return 0;
    if (!(flags & SND_ASYNC)) {
        /* The runtime's signals may cut a sleep short: sleep on for what remains. */
        double seconds = (double)dataSize / byteRate;
        struct timespec left = { (time_t)seconds, (long)((seconds - (time_t)seconds) * 1e9) };
        while (nanosleep(&left, &left) != 0 && errno == EINTR)
            ;
    }
    return 1;
}
