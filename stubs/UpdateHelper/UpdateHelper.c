/*
 * Replacement for the product's native UpdateHelper.dll and its update server, for Linux.
 * Builds libUpdateHelper.so, which Mono loads for Helper's DllImport("UpdateHelper.dll").
 *
 * State lives in the folder named by UPDATEHELPER_DIR (default: the current folder):
 *   registry.txt    the emulated registry: "[HKEY_...\path]" sections of "Name=Value" lines
 *   AutoUpdate.log  AddLog, one timestamped line each
 *   registry.ini    written by SaveRegistryPathToIni
 *   version.info    the latest version the update server offers
 * Values are read under the product key, HKEY_LOCAL_MACHINE\SOFTWARE\Welvarel until
 * SetProductInfoRegistryPath names another. Returned strings are malloc'd: Mono frees them.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MAX_LINES 1024
#define MAX_LINE 1024

static char g_productKey[MAX_LINE - 8] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvarel";

static void state_path(char *buf, size_t size, const char *name)
{
    const char *dir = getenv("UPDATEHELPER_DIR");
    snprintf(buf, size, "%s/%s", dir && *dir ? dir : ".", name);
}

/* Reads registry.txt into lines (without line ends); returns the count. */
static int load_registry(char lines[][MAX_LINE])
{
    char path[4096], buf[MAX_LINE];
    int n = 0;
    state_path(path, sizeof path, "registry.txt");
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    while (n < MAX_LINES && fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        strcpy(lines[n++], buf);
    }
    fclose(f);
    return n;
}

static void save_registry(char lines[][MAX_LINE], int n)
{
    char path[4096];
    state_path(path, sizeof path, "registry.txt");
    FILE *f = fopen(path, "w");
    if (!f) return;
    for (int i = 0; i < n; i++) fprintf(f, "%s\n", lines[i]);
    fclose(f);
}

/* Index of the line "[key]", or -1. */
static int find_section(char lines[][MAX_LINE], int n, const char *key)
{
    for (int i = 0; i < n; i++) {
        size_t len = strlen(lines[i]);
        if (len >= 2 && lines[i][0] == '[' && lines[i][len - 1] == ']'
            && len - 2 == strlen(key) && strncmp(lines[i] + 1, key, len - 2) == 0)
            return i;
    }
    return -1;
}

/* Index of the "name=" line in the section starting at sec, or -1. */
static int find_value(char lines[][MAX_LINE], int n, int sec, const char *name)
{
    size_t len = strlen(name);
    for (int i = sec + 1; i < n && lines[i][0] != '['; i++)
        if (strncmp(lines[i], name, len) == 0 && lines[i][len] == '=')
            return i;
    return -1;
}

static char *dup_string(const char *s)
{
    char *copy = malloc(strlen(s) + 1);
    strcpy(copy, s);
    return copy;
}

static char *get_value(const char *name)
{
    static char lines[MAX_LINES][MAX_LINE];
    int n = load_registry(lines);
    int sec = find_section(lines, n, g_productKey);
    int i = sec < 0 ? -1 : find_value(lines, n, sec, name);
    return dup_string(i < 0 ? "" : lines[i] + strlen(name) + 1);
}

static void set_value(const char *name, const char *value)
{
    static char lines[MAX_LINES + 2][MAX_LINE];
    int n = load_registry(lines);
    int sec = find_section(lines, n, g_productKey);
    if (sec < 0) {
        snprintf(lines[n], MAX_LINE, "[%s]", g_productKey);
        sec = n++;
    }
    int i = find_value(lines, n, sec, name);
    if (i < 0) {
        /* insert at the end of the section */
        for (i = sec + 1; i < n && lines[i][0] != '['; i++) ;
        memmove(lines[i + 1], lines[i], (size_t)(n - i) * MAX_LINE);
        n++;
    }
    snprintf(lines[i], MAX_LINE, "%s=%s", name, value);
    save_registry(lines, n);
}

void AddLog(const char *str)
{
    char path[4096], stamp[32];
    time_t now = time(NULL);
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    state_path(path, sizeof path, "AutoUpdate.log");
    FILE *f = fopen(path, "a");
    if (!f) return;
    fprintf(f, "%s %s\n", stamp, str ? str : "");
    fclose(f);
}

char *GetUpdateStatus(void) { return get_value("UpdateStatus"); }
void SetUpdateStatus(const char *status) { set_value("UpdateStatus", status); }
char *GetUpdateRegistryValue(const char *name) { return get_value(name); }
void SetUpdateRegistryValue(const char *name, const char *value) { set_value(name, value); }
char *GetCheckUpdateInterval(void) { return get_value("CheckUpdateInterval"); }
char *GetInstallPath(void) { return get_value("InstallPath"); }
char *GetAppPathRunAfterInstall(void) { return get_value("AppPathRunAfterInstall"); }

/* 1 when the server's version.info is newer than the installed Version, 0 when not, -1 when
 * either is missing. Versions compare part by part as numbers ("1.0.10" > "1.0.9"). */
int GetLatestVersion(void)
{
    char path[4096], latest[MAX_LINE] = "";
    state_path(path, sizeof path, "version.info");
    FILE *f = fopen(path, "r");
    if (f) {
        if (!fgets(latest, sizeof latest, f)) latest[0] = 0;
        fclose(f);
    }
    latest[strcspn(latest, "\r\n \t")] = 0;
    char *installed = get_value("Version");
    int result = -1;
    if (*latest && *installed) {
        char *a = latest, *b = installed;
        result = 0;
        for (;;) {
            long x = strtol(a, &a, 10), y = strtol(b, &b, 10);
            if (x != y) { result = x > y; break; }
            if (*a != '.' && *b != '.') break;
            if (*a == '.') a++;
            if (*b == '.') b++;
        }
    }
    free(installed);
    return result;
}

/* 0 when the key, or a key below it, is in the registry; else 2 (file not found). */
int CheckRegKeyExist(const char *root, const char *subkey)
{
    static char lines[MAX_LINES][MAX_LINE];
    char key[MAX_LINE];
    int n = load_registry(lines);
    size_t len = (size_t)snprintf(key, sizeof key, "[%s\\%s", root, subkey);
    for (int i = 0; i < n; i++)
        if (strncmp(lines[i], key, len) == 0 && (lines[i][len] == ']' || lines[i][len] == '\\'))
            return 0;
    return 2;
}

int SetProductInfoRegistryPath(const char *root, const char *subkey)
{
    snprintf(g_productKey, sizeof g_productKey, "%s\\%s", root, subkey);
    return 0;
}

int SaveRegistryPathToIni(const char *root, const char *subkey)
{
    char path[4096];
    state_path(path, sizeof path, "registry.ini");
    FILE *f = fopen(path, "w");
    if (!f) return 1;
    fprintf(f, "[Registry]\nRootKey=%s\nSubKey=%s\n", root, subkey);
    fclose(f);
    return 0;
}
