/*
 * Stand-in for Windows' file names that ignore case, for use with LD_PRELOAD: Windows finds
 * C:\X\A.HEX when the file is c:\x\a.hex, and the program relies on it (Bank 0's FILE button
 * upper-cases a .HEX path, and AutoFillBankPath looks for siblings named .H01 and .H02).
 * When stat, lstat or open (what Mono's File.Exists, FileStream and writers call) finds no path
 * as written, each component is matched against its directory's entries without regard to case,
 * an exact match first, and the call is made again on the path found. A file being created keeps
 * its last name as given, in the directory that matched.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

static int (*real_stat)(const char *, struct stat *);
static int (*real_lstat)(const char *, struct stat *);
static int (*real_open)(const char *, int, ...);

static void init(void)
{
    if (!real_open) {
        real_stat = (int (*)(const char *, struct stat *))dlsym(RTLD_NEXT, "stat");
        real_lstat = (int (*)(const char *, struct stat *))dlsym(RTLD_NEXT, "lstat");
        real_open = (int (*)(const char *, int, ...))dlsym(RTLD_NEXT, "open");
    }
}

/*
 * Puts into out the path that path names without regard to case; create lets its last component
 * be missing. Returns 0 when there is none.
 */
static int resolve(const char *path, char *out, int create)
{
    char name[NAME_MAX + 1];
    size_t n = 0, len;
    struct stat st;

    strcpy(out, *path == '/' ? "" : ".");
    while (*path) {
        const char *end;
        DIR *d;
        struct dirent *e;

        while (*path == '/')
            path++;
        if (!*path)
            break;
        end = strchr(path, '/');
        len = end ? (size_t)(end - path) : strlen(path);
        n = strlen(out);
        if (len > NAME_MAX || n + len + 2 > PATH_MAX)
            return 0;
        memcpy(name, path, len);
        name[len] = 0;
        path += len;
        out[n] = '/';
        strcpy(out + n + 1, name);
        if (real_lstat(out, &st) == 0)
            continue;
        out[n] = 0;
        if ((d = opendir(n ? out : "/")) == NULL)
            return 0;
        while ((e = readdir(d)) != NULL && strcasecmp(e->d_name, name) != 0)
            ;
        out[n] = '/';
        strcpy(out + n + 1, e ? e->d_name : name);
        closedir(d);
        if (!e && !(create && !*path))
            return 0;
    }
    return 1;
}

/* Calls f (the real stat or lstat) on path, and again on the path found without regard to case. */
static int stat_nocase(int (*f)(const char *, struct stat *), const char *path, struct stat *buf)
{
    char p[PATH_MAX];
    int r = f(path, buf);

    if (r != 0 && errno == ENOENT)
        r = resolve(path, p, 0) ? f(p, buf) : (errno = ENOENT, -1);
    return r;
}

int stat(const char *path, struct stat *buf)
{
    init();
    return stat_nocase(real_stat, path, buf);
}

int lstat(const char *path, struct stat *buf)
{
    init();
    return stat_nocase(real_lstat, path, buf);
}

int open(const char *path, int flags, ...)
{
    char p[PATH_MAX];
    mode_t mode = 0;
    va_list ap;
    int r;

    init();
    if (flags & (O_CREAT | O_TMPFILE)) {
        va_start(ap, flags);
        mode = va_arg(ap, mode_t);
        va_end(ap);
    }
    r = real_open(path, flags, mode);
    if (r < 0 && errno == ENOENT)
        r = resolve(path, p, (flags & O_CREAT) != 0) ? real_open(p, flags, mode) : (errno = ENOENT, -1);
    return r;
}
