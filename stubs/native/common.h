/* Helpers shared by the native stand-ins in this folder (each .c includes this file):
   Windows paths, whole-file I/O, iconv, Shift_JIS ini text as Windows keeps it, and the
   reversible password cipher that the CCCom/EnCnt/RSMail stand-ins use. */
#include <errno.h>
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define JL __attribute__((unused)) static

/* A path as the product passes it: backslashes become slashes (malloc'd). */
JL char *jl_path(const char *p)
{
    char *s = strdup(p ? p : ""), *c;
    for (c = s; *c; c++)
        if (*c == '\\') *c = '/';
    return s;
}

/* The whole file, NUL-terminated (malloc'd), or NULL. */
JL char *jl_read(const char *path, size_t *len)
{
    char *p = jl_path(path), *b;
    FILE *f = path ? fopen(p, "rb") : NULL;
    struct stat st;
    long n;
    free(p);
    if (f && (fstat(fileno(f), &st) || !S_ISREG(st.st_mode))) fclose(f), f = NULL;   /* files only */
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    rewind(f);
    b = malloc(n + 1);
    n = fread(b, 1, n, f);
    fclose(f);
    b[n] = 0;
    if (len) *len = n;
    return b;
}

JL int jl_write(const char *path, const void *d, size_t n)
{
    char *p = jl_path(path);
    FILE *f = fopen(p, "wb");
    int ok;
    free(p);
    if (!f) return 0;
    ok = fwrite(d, 1, n, f) == n;
    return (fclose(f) == 0) & ok;
}

/* mkdir -p */
JL int jl_mkdirs(const char *path)
{
    char *p = jl_path(path), *c;
    int ok;
    for (c = p + 1; *c; c++)
        if (*c == '/') { *c = 0; mkdir(p, 0777); *c = '/'; }
    ok = mkdir(p, 0777) == 0 || errno == EEXIST;
    free(p);
    return ok;
}

/* iconv: malloc'd result followed by 4 NUL bytes, or NULL when the text does not convert. */
JL char *jl_conv(const char *to, const char *from, const char *in, size_t n, size_t *outn)
{
    iconv_t cd = iconv_open(to, from);
    size_t left = n * 4 + 4, r;
    char *out, *o, *i = (char *)in;
    if (cd == (iconv_t)-1) return NULL;
    o = out = malloc(left + 4);
    r = iconv(cd, &i, &n, &o, &left);
    if (r != (size_t)-1) r = iconv(cd, NULL, NULL, &o, &left);
    iconv_close(cd);
    if (r == (size_t)-1) { free(out); return NULL; }
    memset(o, 0, 4);
    if (outn) *outn = o - out;
    return out;
}

/* Trims spaces and tabs in place. */
JL char *jl_trim(char *s)
{
    size_t a = strspn(s, " \t"), n = strlen(s + a);
    memmove(s, s + a, n + 1);
    while (n && (s[n - 1] == ' ' || s[n - 1] == '\t')) s[--n] = 0;
    return s;
}

/* A text file (ini, def) as lines of UTF-8: Shift_JIS on disk as Windows writes it, or UTF-8
   after a BOM (then written back the same way). A missing file has no lines. */
typedef struct { char **l; int n, bom; } jl_ini;

JL void ini_ins(jl_ini *f, int at, char *line)
{
    f->l = realloc(f->l, (f->n + 1) * sizeof *f->l);
    memmove(f->l + at + 1, f->l + at, (f->n - at) * sizeof *f->l);
    f->l[at] = line;
    f->n++;
}

JL void ini_del(jl_ini *f, int from, int to)
{
    int i;
    for (i = from; i < to; i++) free(f->l[i]);
    memmove(f->l + from, f->l + to, (f->n - to) * sizeof *f->l);
    f->n -= to - from;
}

JL void ini_load(jl_ini *f, const char *path)
{
    size_t n, k;
    char *raw = jl_read(path, &n), *t, *s, *e;
    f->l = NULL;
    f->n = 0;
    f->bom = raw && n >= 3 && !memcmp(raw, "\xEF\xBB\xBF", 3);
    if (!raw) return;
    t = f->bom ? strdup(raw + 3) : jl_conv("UTF-8", "CP932", raw, n, NULL);
    if (!t) t = strdup(raw);
    free(raw);
    for (s = t; *s; s = *e ? e + 1 : e) {
        e = s + strcspn(s, "\n");
        k = e - s;
        if (k && s[k - 1] == '\r') k--;
        ini_ins(f, f->n, strndup(s, k));
    }
    free(t);
}

JL int ini_save(jl_ini *f, const char *path)
{
    size_t n = 3, m;
    char *t, *c;
    int i, ok;
    for (i = 0; i < f->n; i++) n += strlen(f->l[i]) + 2;
    c = t = calloc(1, n + 1);
    if (f->bom) c += sprintf(c, "\xEF\xBB\xBF");
    for (i = 0; i < f->n; i++) c += sprintf(c, "%s\r\n", f->l[i]);
    c = f->bom ? NULL : jl_conv("CP932//TRANSLIT", "UTF-8", t, strlen(t), &m);  /* "?" where Shift_JIS has none */
    ok = c ? jl_write(path, c, m) : jl_write(path, t, strlen(t));
    free(c);
    free(t);
    return ok;
}

JL void ini_free(jl_ini *f)
{
    ini_del(f, 0, f->n);
    free(f->l);
}

/* "[name]" lines: the trimmed name and its length, else NULL. */
JL const char *ini_secname(const char *line, size_t *len)
{
    const char *s = line + strspn(line, " \t"), *e;
    if (*s != '[' || !(e = strchr(s, ']'))) return NULL;
    for (s++; s < e && (*s == ' ' || *s == '\t'); s++) ;
    while (e > s && (e[-1] == ' ' || e[-1] == '\t')) e--;
    *len = e - s;
    return s;
}

/* "key=value" lines (a non-blank line without '=' is a key with an empty value). */
JL const char *ini_key(const char *line, size_t *len)
{
    const char *s = line + strspn(line, " \t");
    size_t k = strcspn(s, "=");
    if (!*s || ini_secname(line, len)) return NULL;
    while (k && (s[k - 1] == ' ' || s[k - 1] == '\t')) k--;
    *len = k;
    return s;
}

/* The value of a key line, trimmed, one pair of enclosing quotes removed (malloc'd). */
JL char *ini_val(const char *line)
{
    const char *e = strchr(line, '=');
    char *v = jl_trim(strdup(e ? e + 1 : ""));
    size_t n = strlen(v);
    if (n >= 2 && (v[0] == '"' || v[0] == '\'') && v[n - 1] == v[0]) {
        memmove(v, v + 1, n - 2);
        v[n - 2] = 0;
    }
    return v;
}

#define JL_IS(s, k, name) ((k) == strlen(name) && !strncasecmp((s), (name), (k)))

/* Line of key in section (case-insensitive), or -1; *sec = the section's line, or -1. */
JL int ini_find(jl_ini *f, const char *sec, const char *key, int *secline)
{
    int i, in = 0;
    size_t k;
    const char *s;
    *secline = -1;
    for (i = 0; i < f->n; i++) {
        if ((s = ini_secname(f->l[i], &k))) {
            in = JL_IS(s, k, sec);
            if (in && *secline < 0) *secline = i;
        } else if (in && key && (s = ini_key(f->l[i], &k)) && JL_IS(s, k, key))
            return i;
    }
    return -1;
}

/* One value from an ini file (malloc'd), or NULL. */
JL char *ini_get(const char *path, const char *sec, const char *key)
{
    jl_ini f;
    int sl, i;
    char *v;
    ini_load(&f, path);
    i = ini_find(&f, sec, key, &sl);
    v = i < 0 ? NULL : ini_val(f.l[i]);
    ini_free(&f);
    return v;
}

/* Password cipher: each character of [0-9A-Za-z] is shifted within that alphabet by a key
   stream (key, position, length, previous cipher character); other characters stay. The
   result keeps the length (the callers' output buffers are as long as the input) and is
   printable, safe in ini files, SQL and command lines. dir 1 encrypts, -1 decrypts. */
JL void jl_crypt(const char *key, const char *in, char *out, int dir)
{
    static const char A[] = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
    size_t n, i, kl = strlen(key), prev = 0, k, x, y;
    const char *p;
    if (!in || !out) return;
    n = strlen(in);
    for (i = 0; i < n; i++) {
        if (!(p = strchr(A, in[i]))) { out[i] = in[i]; continue; }
        x = p - A;
        k = ((unsigned char)key[i % kl] + 7 * i + n + prev) % 62;
        y = dir > 0 ? (x + k) % 62 : (x + 62 - k) % 62;
        out[i] = A[y];
        prev = dir > 0 ? y : x;
    }
    out[n] = 0;
}
