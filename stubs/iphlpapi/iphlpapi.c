/*
 * Stand-in for the Windows IP Helper API (iphlpapi.dll) calls GetExtendedTcpTable and
 * GetExtendedUdpTable, for IPv4 (AF_INET) and the *_OWNER_PID tables, read from /proc/net/tcp
 * and /proc/net/udp. Builds libiphlpapi.so, which Mono loads for DllImport("iphlpapi.dll").
 *
 * The tables have Windows' layout: a DWORD entry count, then the rows. A TCP row is dwState
 * (MIB_TCP_STATE), dwLocalAddr, dwLocalPort, dwRemoteAddr, dwRemotePort, dwOwningPid; a UDP row
 * dwLocalAddr, dwLocalPort, dwOwningPid. Addresses are in network byte order, ports in network
 * byte order in the low 16 bits, as Windows gives them. The owning pid is found through the
 * socket's inode in /proc/<pid>/fd. Too small a buffer returns ERROR_INSUFFICIENT_BUFFER (122)
 * and the size needed.
 */
#include <arpa/inet.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define NO_ERROR 0
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_PARAMETER 87

typedef struct {
    unsigned long inode;
    int pid;
} InodePid;

typedef struct {
    uint32_t state, localAddr, localPort, remoteAddr, remotePort, pid;
} Row;

/* Linux TCP states (1..11) as MIB_TCP_STATE */
static const uint32_t g_tcpStates[] = { 0, 5, 3, 4, 6, 7, 11, 1, 8, 10, 2, 9 };

static InodePid *read_socket_owners(int *count)
{
    int capacity = 256;
    InodePid *owners = malloc(sizeof(InodePid) * (size_t)capacity);
    *count = 0;
    DIR *proc = opendir("/proc");
    if (!proc) return owners;
    struct dirent *entry;
    while ((entry = readdir(proc)) != NULL) {
        int pid = atoi(entry->d_name);
        if (pid <= 0) continue;
        char path[64], fdPath[320], link[64];
        snprintf(path, sizeof path, "/proc/%d/fd", pid);
        DIR *fds = opendir(path);
        if (!fds) continue;
        struct dirent *fdEntry;
        while ((fdEntry = readdir(fds)) != NULL) {
            snprintf(fdPath, sizeof fdPath, "%s/%s", path, fdEntry->d_name);
            ssize_t n = readlink(fdPath, link, sizeof link - 1);
            unsigned long inode;
            if (n <= 0) continue;
            link[n] = 0;
            if (sscanf(link, "socket:[%lu]", &inode) != 1) continue;
            if (*count == capacity) owners = realloc(owners, sizeof(InodePid) * (size_t)(capacity *= 2));
            owners[*count].inode = inode;
            owners[(*count)++].pid = pid;
        }
        closedir(fds);
    }
    closedir(proc);
    return owners;
}

/* Reads the rows of /proc/net/tcp or /proc/net/udp; returns how many. */
static int read_rows(const char *file, int tcp, Row **rows)
{
    int ownerCount, count = 0, capacity = 64;
    InodePid *owners = read_socket_owners(&ownerCount);
    *rows = malloc(sizeof(Row) * (size_t)capacity);
    FILE *f = fopen(file, "r");
    char line[512];
    while (f && fgets(line, sizeof line, f)) {
        unsigned int localAddr, localPort, remoteAddr, remotePort, state;
        unsigned long inode;
        if (sscanf(line, " %*d: %x:%x %x:%x %x %*x:%*x %*x:%*x %*x %*u %*u %lu",
                   &localAddr, &localPort, &remoteAddr, &remotePort, &state, &inode) != 6)
            continue;
        if (count == capacity) *rows = realloc(*rows, sizeof(Row) * (size_t)(capacity *= 2));
        Row *row = &(*rows)[count++];
        /* the kernel prints the address as the in-memory (network order) word */
        row->localAddr = localAddr;
        row->remoteAddr = remoteAddr;
        row->localPort = htons((uint16_t)localPort);
        row->remotePort = htons((uint16_t)remotePort);
        row->state = tcp && state < sizeof g_tcpStates / sizeof g_tcpStates[0] ? g_tcpStates[state] : 0;
        row->pid = 0;
        for (int i = 0; i < ownerCount && inode; i++)
            if (owners[i].inode == inode) { row->pid = (uint32_t)owners[i].pid; break; }
    }
    if (f) fclose(f);
    free(owners);
    return count;
}

static uint32_t fill_table(const char *file, int tcp, void *table, uint32_t *size, uint32_t af)
{
    if (af != AF_INET || !size) return ERROR_INVALID_PARAMETER;
    Row *rows;
    int count = read_rows(file, tcp, &rows);
    size_t rowSize = tcp ? 6 * sizeof(uint32_t) : 3 * sizeof(uint32_t);
    uint32_t needed = (uint32_t)(sizeof(uint32_t) + rowSize * (size_t)count);
    if (!table || *size < needed) {
        *size = needed;
        free(rows);
        return ERROR_INSUFFICIENT_BUFFER;
    }
    uint32_t *out = table;
    *out++ = (uint32_t)count;
    for (int i = 0; i < count; i++) {
        if (tcp) {
            *out++ = rows[i].state;
            *out++ = rows[i].localAddr;
            *out++ = rows[i].localPort;
            *out++ = rows[i].remoteAddr;
            *out++ = rows[i].remotePort;
        }
        else {
            *out++ = rows[i].localAddr;
            *out++ = rows[i].localPort;
        }
        *out++ = rows[i].pid;
    }
    *size = needed;
    free(rows);
    return NO_ERROR;
}

uint32_t GetExtendedTcpTable(void *table, uint32_t *size, int order, uint32_t af, int tableClass, uint32_t reserved)
{
    return fill_table("/proc/net/tcp", 1, table, size, af);
}

uint32_t GetExtendedUdpTable(void *table, uint32_t *size, int order, uint32_t af, int tableClass, uint32_t reserved)
{
    return fill_table("/proc/net/udp", 0, table, size, af);
}
