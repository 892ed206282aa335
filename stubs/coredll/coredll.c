/*
 * Stand-in for Windows CE's coredll.dll (CreateMutex / CloseHandle only), for running the
 * program under Mono on Linux. Mono loads it as libcoredll.so through
 *   <dllmap dll="coredll.dll" target="libcoredll.so"/>
 * in the exe's .config (the .so beside the exe or on LD_LIBRARY_PATH).
 *
 * ModuleApplication.Run calls CreateMutex(IntPtr.Zero, false, applicationName) with
 * SetLastError=true and compares Marshal.GetLastWin32Error() with 183 (ERROR_ALREADY_EXISTS).
 * Under Mono on Linux GetLastWin32Error is the errno left after the call, so errno is set last.
 *
 * A named mutex is a per-user lock file, flock()ed: $XDG_RUNTIME_DIR (else /tmp)/
 * coredll-mutex-<uid>-<name>.lock. If another open handle (another process, or an earlier
 * handle in this one) holds the lock, CreateMutex still returns a handle and sets errno = 183;
 * otherwise it takes the lock and sets errno = 0. CloseHandle releases it. The kernel drops a
 * flock when its process dies, so a crashed instance never blocks the next start.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183
#define ERROR_INVALID_HANDLE 6

typedef struct coredll_handle {
    unsigned int magic;
    int fd;            /* lock file, -1 for an unnamed mutex */
} coredll_handle;

#define HANDLE_MAGIC 0x4D555458u /* "MUTX" */

static void lock_path(const char *name, char *out, size_t size)
{
    const char *dir = getenv("XDG_RUNTIME_DIR");
    char clean[200];
    size_t i, n = 0;

    if (dir == NULL || dir[0] == '\0' || access(dir, W_OK) != 0)
        dir = "/tmp";
    /* Keep the name readable but safe as a file name. */
    for (i = 0; name[i] != '\0' && n < sizeof(clean) - 1; i++) {
        char c = name[i];
        int ok = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') ||
                 c == '.' || c == '-' || c == '_';
        clean[n++] = ok ? c : '_';
    }
    clean[n] = '\0';
    snprintf(out, size, "%s/coredll-mutex-%u-%s.lock", dir, (unsigned int)getuid(), clean);
}

void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
    coredll_handle *h;
    char path[512];
    int fd, already = 0;

    (void)attributes;
    (void)initialOwner;

    h = (coredll_handle *)calloc(1, sizeof(*h));
    if (h == NULL) {
        errno = ENOMEM;
        return NULL;
    }
    h->magic = HANDLE_MAGIC;
    h->fd = -1;

    if (name != NULL && name[0] != '\0') {
        lock_path(name, path, sizeof(path));
        fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0600);
        if (fd < 0) {
            int e = errno;
            free(h);
            errno = e;
            return NULL;
        }
        if (flock(fd, LOCK_EX | LOCK_NB) != 0) {
            if (errno == EWOULDBLOCK) {
                already = 1;   /* a live holder exists: keep the fd, no lock */
            } else {
                int e = errno;
                close(fd);
                free(h);
                errno = e;
                return NULL;
            }
        }
        h->fd = fd;
    }

    errno = already ? ERROR_ALREADY_EXISTS : 0;
    return h;
}

int CloseHandle(void *handle)
{
    coredll_handle *h = (coredll_handle *)handle;

    if (h == NULL || h->magic != HANDLE_MAGIC) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    h->magic = 0;
    if (h->fd >= 0)
        close(h->fd);   /* closing the descriptor drops the flock if this handle held it */
    free(h);
    errno = 0;
    return 1;
}
