/*
 * Stand-in for the Windows session and process calls of kernel32, wtsapi32, advapi32 and userenv
 * that the update service's Helper and Interop declare. Builds libWinSession.so; the service's
 * App.config maps those DLL names to it with <dllmap>.
 *
 * The console session's user is the user named by WTS_CONSOLE_USER when it is set (no session
 * when no such user exists), else the first logged-on user in utmp. A token stands for a uid
 * (token = uid + 1, so that no token is 0); its SID string is "S-1-22-1-<uid>".
 * CreateProcessAsUser forks, takes the token's uid, changes to the folder and runs the program
 * (backslashes read as slashes). Returned strings are malloc'd: Mono frees them.
 */
#define _GNU_SOURCE
#include <grp.h>
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>
#include <sys/wait.h>
#include <unistd.h>
#include <utmp.h>

#define INVALID_SESSION_ID 0xFFFFFFFFu
#define TOKEN_USER_CLASS 1

typedef struct {
    void *hProcess;
    void *hThread;
    uint32_t dwProcessId;
    uint32_t dwThreadId;
} PROCESS_INFORMATION;

typedef struct {
    void *Sid;
    uint32_t Attributes;
} TOKEN_USER;

static struct passwd *console_user(void)
{
    const char *name = getenv("WTS_CONSOLE_USER");
    if (name)
        return getpwnam(name);
    struct passwd *pw = NULL;
    struct utmp *entry;
    setutent();
    while (!pw && (entry = getutent()) != NULL) {
        if (entry->ut_type == USER_PROCESS && entry->ut_user[0]) {
            char user[sizeof entry->ut_user + 1] = { 0 };
            memcpy(user, entry->ut_user, sizeof entry->ut_user);
            pw = getpwnam(user);
        }
    }
    endutent();
    return pw;
}

static uid_t token_uid(void *token) { return (uid_t)((uintptr_t)token - 1); }

uint32_t WTSGetActiveConsoleSessionId(void)
{
    return console_user() ? 1 : INVALID_SESSION_ID;
}

int WTSQueryUserToken(uint32_t sessionId, void **token)
{
    struct passwd *pw = sessionId == 1 ? console_user() : NULL;
    if (!pw) return 0;
    *token = (void *)(uintptr_t)(pw->pw_uid + 1);
    return 1;
}

int OpenProcessToken(void *process, uint32_t access, void **token)
{
    *token = (void *)(uintptr_t)(geteuid() + 1);
    return 1;
}

int DuplicateTokenEx(void *token, uint32_t access, void *attributes, int level, int type, void **newToken)
{
    *newToken = token;
    return 1;
}

int SetTokenInformation(void *token, int infoClass, void *info, int length) { return 1; }

int CloseHandle(void *handle) { return 1; }

/* TokenUser only: a TOKEN_USER whose Sid points just past it, at the uid. */
int GetTokenInformation(void *token, int infoClass, void *buffer, int length, int *returnLength)
{
    int needed = (int)(sizeof(TOKEN_USER) + sizeof(uint32_t));
    *returnLength = needed;
    if (infoClass != TOKEN_USER_CLASS || !buffer || length < needed) return 0;
    TOKEN_USER *user = buffer;
    user->Sid = (char *)buffer + sizeof(TOKEN_USER);
    user->Attributes = 0;
    *(uint32_t *)user->Sid = (uint32_t)token_uid(token);
    return 1;
}

int ConvertSidToStringSid(void *sid, char **text)
{
    *text = malloc(32);
    snprintf(*text, 32, "S-1-22-1-%u", *(uint32_t *)sid);
    return 1;
}

/* A Windows environment block ("NAME=value\0...\0\0") for the token's user. */
int CreateEnvironmentBlock(char **environment, void *token, int inherit)
{
    struct passwd *pw = getpwuid(token_uid(token));
    if (!pw) return 0;
    const char *display = getenv("DISPLAY");
    char *block = calloc(1, 4096);
    int n = snprintf(block, 4000, "HOME=%s%cUSER=%s%cLOGNAME=%s%cSHELL=%s%cPATH=/usr/local/bin:/usr/bin:/bin%c",
                     pw->pw_dir, 0, pw->pw_name, 0, pw->pw_name, 0, pw->pw_shell, 0, 0);
    if (display) snprintf(block + n, 4000 - n, "DISPLAY=%s%c", display, 0);
    *environment = block;
    return 1;
}

int DestroyEnvironmentBlock(char *environment)
{
    free(environment);
    return 1;
}

static char *unix_path(const char *path)
{
    char *copy = strdup(path ? path : "");
    for (char *p = copy; *p; p++)
        if (*p == '\\') *p = '/';
    return copy;
}

int CreateProcessAsUser(void *token, const char *application, const char *commandLine, void *processAttributes,
                        void *threadAttributes, int inheritHandles, uint32_t flags, char *environment,
                        const char *directory, void *startupInfo, PROCESS_INFORMATION *info)
{
    char *path = unix_path(application);
    char *dir = unix_path(directory);
    uid_t uid = token_uid(token);
    struct passwd *pw = getpwuid(uid);
    int fds[2];
    if (!pw || access(path, X_OK) != 0 || pipe(fds) != 0) {
        free(path);
        free(dir);
        return 0;
    }
    char *envp[64] = { 0 };
    int count = 0;
    for (char *e = environment; e && *e && count < 63; e += strlen(e) + 1) envp[count++] = e;

    /* Fork twice so that the program is not left as the service's child. */
    pid_t child = fork();
    if (child == 0) {
        pid_t grandchild = fork();
        if (grandchild == 0) {
            close(fds[0]);
            close(fds[1]);
            setsid();
            if (getuid() == 0 && uid != 0) {
                if (initgroups(pw->pw_name, pw->pw_gid) != 0 || setgid(pw->pw_gid) != 0 || setuid(uid) != 0) _exit(127);
            }
            if (*dir && chdir(dir) != 0) _exit(127);
            char *argv[] = { path, NULL };
            execve(path, argv, envp);
            _exit(127);
        }
        write(fds[1], &grandchild, sizeof grandchild);
        _exit(0);
    }
    pid_t pid = -1;
    close(fds[1]);
    if (child > 0) {
        read(fds[0], &pid, sizeof pid);
        waitpid(child, NULL, 0);
    }
    close(fds[0]);
    free(path);
    free(dir);
    if (pid <= 0) return 0;
    info->hProcess = (void *)(uintptr_t)pid;
    info->hThread = NULL;
    info->dwProcessId = (uint32_t)pid;
    info->dwThreadId = 0;
    return 1;
}
