/*
 * Replacement for the vendor's native traffic collector NetTraffic.dll, for Linux. Builds
 * libNetTraffic.so, which Mono loads for DllImport("NetTraffic.dll").
 *
 * RequestProcessesInfo writes one round to /usr/share/Welvarel/NetGuard/NetTraffic.csv, a line a
 * record: START, a SINGLEITEM for each process that owns a TCP socket, SUMMARY, END. A line is
 *   iType,iProcessID,iProcessType,iProcessImageBits,iRecvLen64,iSendLen64,
 *   iLastRecvLen64,iLastSendLen64,fRecvSpeed,fSendSpeed,strProcessName
 * Process bytes come from the kernel's sock_diag (tcp_info bytes_received / bytes_acked of each
 * TCP socket, joined to its process through /proc/<pid>/fd), summed since the collector first
 * saw the process; the machine totals come from /proc/net/dev (all interfaces) since the first
 * round. iLast* are the bytes of the last interval, speeds bytes per second, the process type 0
 * for uid < 1000 (system) else 1 (user), the name the path of /proc/<pid>/exe.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <linux/inet_diag.h>
#include <linux/netlink.h>
#include <linux/rtnetlink.h>
#include <linux/sock_diag.h>
#include <linux/tcp.h>
#include <netinet/in.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>

#define CSV_PATH "/usr/share/Welvarel/NetGuard/NetTraffic.csv"
#define MAX_SOCKETS 65536
#define MAX_PROCS 4096

enum { TYPE_START = 0, TYPE_END = 1, TYPE_SUMMARY = 2, TYPE_SINGLEITEM = 3 };

typedef struct {
    unsigned long inode;
    uint64_t recv, sent;
    int claimed;                 /* counted for a process this round */
} SocketBytes;

typedef struct {
    int pid;
    int seen;                    /* owns a socket in this round */
    uint64_t recv, sent;         /* since the collector first saw it */
    uint64_t lastRecv, lastSent; /* this interval */
} ProcBytes;

static SocketBytes g_sockets[MAX_SOCKETS], g_prevSockets[MAX_SOCKETS];
static int g_socketCount, g_prevSocketCount;
static ProcBytes g_procs[MAX_PROCS];
static int g_procCount;
static int g_rounds;
static uint64_t g_devRecv0, g_devSent0, g_devRecv, g_devSent;
static double g_lastTime;

static double now_seconds(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return tv.tv_sec + tv.tv_usec / 1e6;
}

/* Reads the byte counters of every TCP socket of one address family through sock_diag. */
static void read_tcp_family(int family)
{
    int fd = socket(AF_NETLINK, SOCK_DGRAM | SOCK_CLOEXEC, NETLINK_SOCK_DIAG);
    if (fd < 0) return;
    struct {
        struct nlmsghdr nlh;
        struct inet_diag_req_v2 req;
    } request = { 0 };
    request.nlh.nlmsg_len = sizeof request;
    request.nlh.nlmsg_type = SOCK_DIAG_BY_FAMILY;
    request.nlh.nlmsg_flags = NLM_F_REQUEST | NLM_F_DUMP;
    request.req.sdiag_family = (uint8_t)family;
    request.req.sdiag_protocol = IPPROTO_TCP;
    request.req.idiag_states = 0xFFFFFFFF;
    request.req.idiag_ext = 1 << (INET_DIAG_INFO - 1);
    if (send(fd, &request, sizeof request, 0) < 0) {
        close(fd);
        return;
    }
    static char buf[65536];
    for (int done = 0; !done;) {
        ssize_t len = recv(fd, buf, sizeof buf, 0);
        if (len <= 0) break;
        for (struct nlmsghdr *h = (struct nlmsghdr *)buf; NLMSG_OK(h, len); h = NLMSG_NEXT(h, len)) {
            if (h->nlmsg_type == NLMSG_DONE || h->nlmsg_type == NLMSG_ERROR) { done = 1; break; }
            struct inet_diag_msg *msg = NLMSG_DATA(h);
            if (msg->idiag_inode == 0 || g_socketCount >= MAX_SOCKETS) continue;
            SocketBytes *s = &g_sockets[g_socketCount];
            s->inode = msg->idiag_inode;
            s->recv = s->sent = 0;
            s->claimed = 0;
            int rtaLen = (int)(h->nlmsg_len - NLMSG_LENGTH(sizeof *msg));
            for (struct rtattr *a = (struct rtattr *)(msg + 1); RTA_OK(a, rtaLen); a = RTA_NEXT(a, rtaLen)) {
                if (a->rta_type == INET_DIAG_INFO) {
                    struct tcp_info info = { 0 };
                    size_t n = RTA_PAYLOAD(a) < sizeof info ? RTA_PAYLOAD(a) : sizeof info;
                    memcpy(&info, RTA_DATA(a), n);
                    s->recv = info.tcpi_bytes_received;
                    s->sent = info.tcpi_bytes_acked;
                }
            }
            g_socketCount++;
        }
    }
    close(fd);
}

static SocketBytes *find_socket(SocketBytes *list, int count, unsigned long inode)
{
    for (int i = 0; i < count; i++)
        if (list[i].inode == inode) return &list[i];
    return NULL;
}

static ProcBytes *find_proc(int pid)
{
    for (int i = 0; i < g_procCount; i++)
        if (g_procs[i].pid == pid) return &g_procs[i];
    if (g_procCount >= MAX_PROCS) return NULL;
    ProcBytes *p = &g_procs[g_procCount++];
    memset(p, 0, sizeof *p);
    p->pid = pid;
    return p;
}

/* Adds each socket's bytes since the last round to the process that holds it. A socket of the
 * first round is only a baseline; a socket first seen later was opened since, so all of its
 * bytes count. */
static void assign_sockets_to_processes(void)
{
    DIR *proc = opendir("/proc");
    if (!proc) return;
    struct dirent *entry;
    while ((entry = readdir(proc)) != NULL) {
        int pid = atoi(entry->d_name);
        if (pid <= 0) continue;
        char path[64], link[64];
        snprintf(path, sizeof path, "/proc/%d/fd", pid);
        DIR *fds = opendir(path);
        if (!fds) continue;
        struct dirent *fdEntry;
        while ((fdEntry = readdir(fds)) != NULL) {
            char fdPath[320];
            snprintf(fdPath, sizeof fdPath, "%s/%s", path, fdEntry->d_name);
            ssize_t n = readlink(fdPath, link, sizeof link - 1);
            unsigned long inode;
            if (n <= 0) continue;
            link[n] = 0;
            if (sscanf(link, "socket:[%lu]", &inode) != 1) continue;
            SocketBytes *s = find_socket(g_sockets, g_socketCount, inode);
            if (!s) continue;
            ProcBytes *p = find_proc(pid);
            if (!p) continue;
            p->seen = 1;
            if (s->claimed) continue;    /* a socket shared by several processes counts once */
            s->claimed = 1;
            SocketBytes *prev = find_socket(g_prevSockets, g_prevSocketCount, inode);
            if (prev) {
                p->lastRecv += s->recv >= prev->recv ? s->recv - prev->recv : 0;
                p->lastSent += s->sent >= prev->sent ? s->sent - prev->sent : 0;
            }
            else if (g_rounds > 0) {
                p->lastRecv += s->recv;
                p->lastSent += s->sent;
            }
        }
        closedir(fds);
    }
    closedir(proc);
}

static void read_net_dev(uint64_t *recv, uint64_t *sent)
{
    char line[512];
    *recv = *sent = 0;
    FILE *f = fopen("/proc/net/dev", "r");
    if (!f) return;
    while (fgets(line, sizeof line, f)) {
        char *colon = strchr(line, ':');
        unsigned long long r, s, skip;
        if (colon && sscanf(colon + 1, "%llu %llu %llu %llu %llu %llu %llu %llu %llu",
                            &r, &skip, &skip, &skip, &skip, &skip, &skip, &skip, &s) == 9) {
            *recv += r;
            *sent += s;
        }
    }
    fclose(f);
}

static int image_bits(int pid)
{
    char path[64];
    unsigned char header[5] = { 0 };
    snprintf(path, sizeof path, "/proc/%d/exe", pid);
    FILE *f = fopen(path, "rb");
    if (!f) return 64;
    size_t n = fread(header, 1, sizeof header, f);
    fclose(f);
    return n == sizeof header && header[4] == 1 ? 32 : 64;
}

static void write_line(FILE *out, int type, int pid, int processType, int bits, uint64_t recv, uint64_t sent,
                       uint64_t lastRecv, uint64_t lastSent, double elapsed, const char *name)
{
    fprintf(out, "%d,%d,%d,%d,%llu,%llu,%llu,%llu,%.1f,%.1f,%s\n", type, pid, processType, bits,
            (unsigned long long)recv, (unsigned long long)sent, (unsigned long long)lastRecv,
            (unsigned long long)lastSent, lastRecv / elapsed, lastSent / elapsed, name);
}

int RequestProcessesInfo(void)
{
    double now = now_seconds();
    double elapsed = g_rounds == 0 || now - g_lastTime <= 0 ? 1.0 : now - g_lastTime;
    g_lastTime = now;

    memcpy(g_prevSockets, g_sockets, sizeof(SocketBytes) * (size_t)g_socketCount);
    g_prevSocketCount = g_socketCount;
    g_socketCount = 0;
    read_tcp_family(AF_INET);
    read_tcp_family(AF_INET6);
    for (int i = 0; i < g_procCount; i++) {
        g_procs[i].seen = 0;
        g_procs[i].lastRecv = g_procs[i].lastSent = 0;
    }
    assign_sockets_to_processes();

    uint64_t devRecv, devSent;
    read_net_dev(&devRecv, &devSent);
    if (g_rounds == 0) {
        g_devRecv0 = g_devRecv = devRecv;
        g_devSent0 = g_devSent = devSent;
    }
    uint64_t lastDevRecv = devRecv - g_devRecv, lastDevSent = devSent - g_devSent;
    g_devRecv = devRecv;
    g_devSent = devSent;

    FILE *out = fopen(CSV_PATH, "w");
    if (!out) return 0;
    write_line(out, TYPE_START, 0, 0, 0, 0, 0, 0, 0, elapsed, "");
    int kept = 0;
    for (int i = 0; i < g_procCount; i++) {
        ProcBytes *p = &g_procs[i];
        char path[64], exe[4096];
        struct stat st;
        snprintf(path, sizeof path, "/proc/%d/exe", p->pid);
        ssize_t n = readlink(path, exe, sizeof exe - 1);
        snprintf(path, sizeof path, "/proc/%d", p->pid);
        if (!p->seen || n <= 0 || stat(path, &st) != 0) {
            if (kill(p->pid, 0) != 0) continue;      /* ended: forget it */
            g_procs[kept++] = *p;                    /* running without a socket now */
            continue;
        }
        exe[n] = 0;
        p->recv += p->lastRecv;
        p->sent += p->lastSent;
        write_line(out, TYPE_SINGLEITEM, p->pid, st.st_uid < 1000 ? 0 : 1, image_bits(p->pid),
                   p->recv, p->sent, p->lastRecv, p->lastSent, elapsed, exe);
        g_procs[kept++] = *p;
    }
    g_procCount = kept;
    write_line(out, TYPE_SUMMARY, 0, 0, 0, devRecv - g_devRecv0, devSent - g_devSent0,
               lastDevRecv, lastDevSent, elapsed, "");
    write_line(out, TYPE_END, 0, 0, 0, 0, 0, 0, 0, elapsed, "");
    fclose(out);
    g_rounds++;
    return 1;
}

int RemoveOldDataFile(const char *path)
{
    return unlink(path) == 0;
}

int KillUserProcess(int pid)
{
    return kill(pid, SIGTERM) == 0;
}
