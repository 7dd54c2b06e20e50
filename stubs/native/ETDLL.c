/* Stand-in for ETDLL.dll, the CI-NET (CII syntax) translator that class_RSMail_DLL_Declare calls:
   ETRecvTrans turns a received standard message into the local tab-separated file and a local
   ACK record; ETAckSendTrans turns that ACK record into the standard receipt message (9001).
   Folders come from <folder>/EDITRL.ini [DIRECTORY] (STANDARD, LOCAL, ACKNOWLEDGE, STAT, LOG,
   SMC), file names from the ETTpcInfo struct. Both write CIISTAT.STA and append to the log.
   CII message: 251-byte records, header (MGH), body records (1 division byte each, then record
   type, sequence, length, tagged items: tag, length, value; FA/FB/FC open/break/close the
   detail rows, FE ends), trailer (MGT) — the layout class_CII reads.
   <SMC>/<message>.smc (optional) names the local columns: one "<tag> [attribute]" per line,
   "[DETAIL]" before the detail columns; attribute K (kanji, JIS X 0208) becomes Shift_JIS.
   Without it the items are written in the order they come. Returns 0, or <0 on failure. */
#include "common.h"
#include <stdarg.h>
#include <time.h>

typedef struct { char *tpc, *log, *job, *usr, *own, *loc, *std, *ack, *smc; } ETTpcInfo;
typedef struct { int tag, row; const unsigned char *v; int n; } item;
typedef struct { char *p; size_t n; } buf;

static char D_STD[2048], D_LOC[2048], D_ACK[2048], D_STAT[2048], D_LOG[2048], D_SMC[2048];

static void dirs(const char *folder)
{
    static const char *keys[] = { "STANDARD", "LOCAL", "ACKNOWLEDGE", "STAT", "LOG", "SMC" },
                      *dflt[] = { "Temp", "Temp", "Temp", "Temp", "Temp/Logfile", "ETRADE" };
    char *out[] = { D_STD, D_LOC, D_ACK, D_STAT, D_LOG, D_SMC }, ini[2100], *v, *p;
    int i;
    snprintf(ini, sizeof ini, "%s/EDITRL.ini", folder);
    for (i = 0; i < 6; i++) {
        v = ini_get(ini, "DIRECTORY", keys[i]);
        p = jl_path(v);
        if (*p) snprintf(out[i], 2048, "%s", p); else snprintf(out[i], 2048, "%s/%s", folder, dflt[i]);
        free(v);
        free(p);
        if (i != 5) jl_mkdirs(out[i]);
    }
}

static char *join(char *b, const char *dir, const char *name)
{
    snprintf(b, 4200, "%s/%s", dir, name ? name : "");
    return b;
}

static void put(buf *b, const void *d, size_t n)
{
    b->p = realloc(b->p, b->n + n + 1);
    memcpy(b->p + b->n, d, n);
    b->p[b->n += n] = 0;
}

static void log_line(const ETTpcInfo *t, const char *fmt, ...)
{
    char p[4200], tm[32];
    time_t now = time(NULL);
    va_list a;
    FILE *f = fopen(join(p, D_LOG, t->log), "ab");
    if (!f) return;
    strftime(tm, sizeof tm, "%Y/%m/%d %H:%M:%S", localtime(&now));
    fprintf(f, "%s %s ", tm, t->job ? t->job : "");
    va_start(a, fmt);
    vfprintf(f, fmt, a);
    va_end(a);
    fputs("\r\n", f);
    fclose(f);
}

/* CIISTAT.STA, the log line, and the return value. */
static int finish(const ETTpcInfo *t, int st, const char *info, const char *msg)
{
    char p[4200], s[512];
    int n = snprintf(s, sizeof s, "STATUS=%d\r\nJOB=%s\r\nINFO=%s\r\nRESULT=%s\r\n", st, t->job ? t->job : "", info, msg);
    jl_write(join(p, D_STAT, "CIISTAT.STA"), s, n);
    log_line(t, "%s (%d)", msg, st);
    return st;
}

static void field(char *out, const unsigned char *r, int at, int n)
{
    memcpy(out, r + at, n);
    out[n] = 0;
    jl_trim(out);
}

/* Items of the body records; *rows = detail rows. -1 when d is no CII message. */
static int parse(const unsigned char *d, size_t len, unsigned char **body, item **it, int *rows)
{
    size_t nr = len / 251, bl = 0, p = 8, q, r;
    int n = 0, wide = 0, detail = 0, c;
    unsigned char *b;
    *rows = 0;
    *it = NULL;
    if (nr < 3) return -1;
    b = *body = malloc(nr * 250);
    for (r = 1; r + 1 < nr; r++, bl += 250) memcpy(b + bl, d + r * 251 + 1, 250);
    if (b[6] == 0x80 && b[7] == 0x80) p = 16;             /* extended message length */
    while (p < bl && (c = b[p]) != 0xFE) {
        if (c == 0xF0 || c == 0xF2 || c == 0xF7 || c == 0xF8 || c == 0x20) wide = 1, p++;
        else if (c == 0xF9) p++;
        else if (c == 0xFA) detail = 1, ++*rows, p += 2;
        else if (c == 0xFB) ++*rows, p++;
        else if (c == 0xFC) detail = 0, p++;
        else {
            q = p + 1 + wide;
            if (q >= bl || q + 1 + b[q] > bl) break;
            *it = realloc(*it, (n + 1) * sizeof **it);
            (*it)[n++] = (item){ wide ? c << 8 | b[p + 1] : c, detail ? *rows : 0, b + q + 1, b[q] };
            p = q + 1 + b[q];
        }
    }
    return n;
}

/* One value in Shift_JIS (tabs and line breaks become spaces). */
static void putv(buf *o, const item *v, char at)
{
    size_t m;
    int i;
    char *s = NULL, *j;
    if (at == 'K') {
        j = malloc(v->n + 3);
        memcpy(j, "\x1b$B", 3);
        memcpy(j + 3, v->v, v->n);
        s = jl_conv("CP932", "ISO-2022-JP", j, v->n + 3, &m);
        free(j);
    }
    if (s) { put(o, s, m); free(s); return; }
    for (i = 0; i < v->n; i++)
        put(o, v->v[i] == '\t' || v->v[i] == '\r' || v->v[i] == '\n' ? " " : (const char *)v->v + i, 1);
}

/* The local file: the header line, then one line per detail row. */
static void local(buf *o, const item *it, int n, int rows, const char *smc)
{
    int tags[512], det[512], nc = 0, cur = 0, r, c, i, first;
    char at[512], line[256], a;
    const char *s = smc;
    while (s && *s && nc < 512) {
        size_t l = strcspn(s, "\r\n");
        snprintf(line, sizeof line, "%.*s", (int)(l < 255 ? l : 255), s);
        s += l + strspn(s + l, "\r\n");
        jl_trim(line);
        a = 'X';
        if (!strcasecmp(line, "[DETAIL]")) cur = 1;
        else if (*line && *line != ';' && sscanf(line, "%d %c", &tags[nc], &a) >= 1) at[nc] = a, det[nc++] = cur;
    }
    for (r = 0; r <= rows; r++) {
        first = 1;
        if (!smc)
            for (i = 0; i < n; i++) {
                if (it[i].row != r) continue;
                if (!first) put(o, "\t", 1);
                first = 0;
                putv(o, &it[i], 'X');
            }
        for (c = 0; c < nc; c++) {
            if (det[c] != (r > 0)) continue;
            if (!first) put(o, "\t", 1);
            first = 0;
            for (i = 0; i < n && !(it[i].row == r && it[i].tag == tags[c]); i++) ;
            if (i < n) putv(o, &it[i], at[c]);
        }
        if (r == 0 || !first) put(o, "\r\n", 2);
    }
}

int ETRecvTrans(const char *folder, const ETTpcInfo *t, const char *self, const char *selfCenter,
    const char *partner, const char *partnerCenter)
{
    char *f = jl_path(folder), p[4200], info[8] = "", *smc, ackl[400];
    unsigned char *d, *body = NULL;
    size_t len;
    item *it = NULL;
    int n, rows, st;
    buf o = { 0 };
    time_t now = time(NULL);
    if (!t) { free(f); return -4; }
    dirs(*f ? f : ".");
    free(f);
    log_line(t, "RecvTrans %s -> %s, %s (self %s/%s, partner %s/%s)", t->std, t->loc, t->ack,
        self, selfCenter, partner, partnerCenter);
    if (!(d = (unsigned char *)jl_read(join(p, D_STD, t->std), &len))) return finish(t, -1, "", "standard file missing");
    n = parse(d, len, &body, &it, &rows);
    if (n < 0) st = finish(t, -2, "", "not a CII message");
    else {
        field(info, d, 95, 4);
        smc = jl_read(join(p, D_SMC, t->smc), NULL);
        local(&o, it, n, rows, smc);
        free(smc);
        /* ACK record: received header block, trailer counts, error flags, receipt time, record kinds */
        n = snprintf(ackl, sizeof ackl, "%.129s\t%.5s\t%.15s\t%.15s\t%s\t", d, d + len / 251 * 251 - 249,
            d + len / 251 * 251 - 244, d + len / 251 * 251 - 229, "0000000000");
        n += strftime(ackl + n, 20, "%Y%m%d%H%M", localtime(&now));
        n += snprintf(ackl + n, sizeof ackl - n, "\t%c%c%c%c%c%c\r\n", d[0], d[1], d[251], body[0],
            d[len / 251 * 251 - 251], d[len / 251 * 251 - 250]);
        st = jl_write(join(p, D_LOC, t->loc), o.p, o.n) && jl_write(join(p, D_ACK, t->ack), ackl, n)
            ? finish(t, 0, info, "translated") : finish(t, -3, info, "cannot write the local files");
    }
    free(o.p);
    free(it);
    free(body);
    free(d);
    return st;
}

int ETAckSendTrans(const char *folder, const ETTpcInfo *t, const char *self, const char *selfCenter,
    const char *partner, const char *partnerCenter)
{
    char *f = jl_path(folder), p[4200], *a, *fl[8], *s;
    unsigned char m[753];
    int n = 0;
    time_t now = time(NULL);
    if (!t) { free(f); return -4; }
    dirs(*f ? f : ".");
    free(f);
    log_line(t, "AckSendTrans %s -> %s", t->ack, t->std);
    if (!(a = jl_read(join(p, D_ACK, t->ack), NULL))) return finish(t, -1, "", "ACK file missing");
    for (s = strtok(a, "\t\r\n"); s && n < 8; s = strtok(NULL, "\t\r\n")) fl[n++] = s;
    if (n < 7 || strlen(fl[0]) < 129 || strlen(fl[6]) < 6) { free(a); return finish(t, -2, "", "not an ACK record"); }
    memset(m, ' ', sizeof m);
    /* header: the received one with sender and receiver swapped, message 9001, created now */
    memcpy(m, fl[6], 2);
    m[2] = fl[0][2];
    memcpy(m + 3, fl[0] + 39, 36);
    memcpy(m + 39, fl[0] + 3, 36);
#define CODE(at, v) if ((v) && strcmp((v), "*")) memset(m + (at), ' ', 12), memcpy(m + (at), (v), strlen(v) < 12 ? strlen(v) : 12)
    CODE(15, selfCenter);
    CODE(27, self);
    CODE(51, partnerCenter);
    CODE(63, partner);
    memcpy(m + 75, fl[0] + 75, 20);
    memcpy(m + 95, "9001", 4);
    memcpy(m + 99, fl[0] + 99, 18);
    strftime((char *)m + 117, 13, "%Y%m%d%H%M", localtime(&now));
    m[129] = ' ';
    /* body: receipt record */
    n = sprintf((char *)m + 251, "%.2s00001%.129s%.2s%.5s%.15s%.15s%.10s%.12s", fl[6] + 2, fl[0], fl[6] + 4,
        fl[1], fl[2], fl[3], fl[4], fl[5]);
    m[251 + n] = ' ';
    /* trailer */
    n = sprintf((char *)m + 502, "%.2s00001%030d", fl[6] + 4, 0);
    m[502 + n] = ' ';
    free(a);
    return jl_write(join(p, D_STD, t->std), m, sizeof m) ? finish(t, 0, "9001", "receipt message written")
        : finish(t, -3, "9001", "cannot write the standard file");
}
