/* Stand-in for the profile (ini file) API of Windows kernel32.dll that the product P/Invokes:
   GetPrivateProfileString, WritePrivateProfileString and GetPrivateProfileInt, A and W forms.
   It reads and rewrites the real file as Windows does: Shift_JIS on disk, UTF-8 strings for the
   A form (Mono marshals Ansi strings as UTF-8), UTF-16 for the W form; section and key names
   case-insensitive; default value, buffer-size truncation and returned length as documented. */
#include "common.h"
#include <stdint.h>

/* The answer in UTF-8: a value, or when section or key is NULL a list "a\0b\0". */
static char *get(const char *app, const char *key, const char *def, const char *file, size_t *len, int *list)
{
    jl_ini f;
    char *r = NULL;
    size_t n = 0, k;
    int i, sl, in = 0;
    const char *s;
    ini_load(&f, file);
    if ((*list = !app || !key)) {
        for (i = 0; i < f.n; i++) {
            if ((s = ini_secname(f.l[i], &k))) {
                in = app && JL_IS(s, k, app);
                if (app) s = NULL;
            } else
                s = app && in ? ini_key(f.l[i], &k) : NULL;
            if (!s) continue;
            r = realloc(r, n + k + 1);
            memcpy(r + n, s, k);
            r[n + k] = 0;
            n += k + 1;
        }
    } else if ((i = ini_find(&f, app, key, &sl)) >= 0)
        n = strlen(r = ini_val(f.l[i]));
    else {
        r = strdup(def ? def : "");
        for (n = strlen(r); n && r[n - 1] == ' '; ) r[--n] = 0;
    }
    ini_free(&f);
    *len = n;
    return r ? r : strdup("");
}

/* Copies len bytes of units of u bytes into a buffer of size units, as Windows truncates. */
static unsigned put(void *buf, int u, unsigned size, const char *d, size_t len, int list)
{
    size_t n = len / u;
    char *b = buf;
    if (!b || !size) return 0;
    if (list && n + 1 > size) {
        n = size < 2 ? 0 : size - 2;
        memcpy(b, d, n * u);
        memset(b + n * u, 0, (size < 2 ? 1 : 2) * u);
        return n;
    }
    if (!list && n > size - 1) {
        n = size - 1;
        if (u == 1) while (n && ((unsigned char)d[n] & 0xC0) == 0x80) n--;
        else if (n && (((const uint16_t *)d)[n - 1] & 0xFC00) == 0xD800) n--;
    }
    memcpy(b, d, n * u);
    memset(b + n * u, 0, u);
    if (list && !n && size > 1) memset(b + u, 0, u);
    return n;
}

static int set(const char *app, const char *key, const char *val, const char *file)
{
    jl_ini f;
    int sl, e, i, ok = 1;
    size_t k;
    char *line;
    if (!app || !file) return 0;
    ini_load(&f, file);
    i = ini_find(&f, app, key, &sl);
    for (e = sl + 1; sl >= 0 && e < f.n && !ini_secname(f.l[e], &k); e++) ;
    if (!key) {                                  /* delete the section */
        if (sl >= 0) ini_del(&f, sl, e); else sl = -2;
    } else if (!val) {                           /* delete the key */
        if (i >= 0) ini_del(&f, i, i + 1); else sl = -2;
    } else {
        line = malloc(strlen(key) + strlen(val) + 2);
        sprintf(line, "%s=%s", key, val);
        if (i >= 0) {
            free(f.l[i]);
            f.l[i] = line;
        } else if (sl >= 0) {                    /* after the section's last non-blank line */
            while (e > sl + 1 && !f.l[e - 1][strspn(f.l[e - 1], " \t")]) e--;
            ini_ins(&f, e, line);
        } else {
            ini_ins(&f, f.n, malloc(strlen(app) + 3));
            sprintf(f.l[f.n - 1], "[%s]", app);
            ini_ins(&f, f.n, line);
        }
    }
    if (sl != -2) ok = ini_save(&f, file);
    ini_free(&f);
    return ok;
}

static unsigned getint(const char *app, const char *key, int def, const char *file)
{
    size_t n;
    int list;
    char *d;
    unsigned r = def;
    if (!app || !key) return def;
    d = get(app, key, NULL, file, &n, &list);
    if (*d) r = (unsigned)strtol(d, NULL, 10);
    free(d);
    return r;
}

unsigned GetPrivateProfileStringA(const char *app, const char *key, const char *def, char *buf, unsigned size, const char *file)
{
    size_t n;
    int list;
    char *d = get(app, key, def, file, &n, &list);
    unsigned r = put(buf, 1, size, d, n, list);
    free(d);
    return r;
}

int WritePrivateProfileStringA(const char *app, const char *key, const char *val, const char *file)
{
    return set(app, key, val, file);
}

unsigned GetPrivateProfileIntA(const char *app, const char *key, int def, const char *file)
{
    return getint(app, key, def, file);
}

/* W form: UTF-16 in and out. */
static char *w2u(const uint16_t *w)
{
    size_t n = 0;
    if (!w) return NULL;
    while (w[n]) n++;
    return jl_conv("UTF-8", "UTF-16LE", (const char *)w, n * 2, NULL);
}

unsigned GetPrivateProfileStringW(const uint16_t *app, const uint16_t *key, const uint16_t *def, uint16_t *buf, unsigned size, const uint16_t *file)
{
    char *a = w2u(app), *k = w2u(key), *df = w2u(def), *f = w2u(file), *d, *w;
    size_t n, m = 0;
    int list;
    unsigned r;
    d = get(a, k, df, f, &n, &list);
    w = jl_conv("UTF-16LE", "UTF-8", d, n, &m);
    r = put(buf, 2, size, w ? w : "", m, list);
    free(a); free(k); free(df); free(f); free(d); free(w);
    return r;
}

int WritePrivateProfileStringW(const uint16_t *app, const uint16_t *key, const uint16_t *val, const uint16_t *file)
{
    char *a = w2u(app), *k = w2u(key), *v = w2u(val), *f = w2u(file);
    int r = set(a, k, v, f);
    free(a); free(k); free(v); free(f);
    return r;
}

unsigned GetPrivateProfileIntW(const uint16_t *app, const uint16_t *key, int def, const uint16_t *file)
{
    char *a = w2u(app), *k = w2u(key), *f = w2u(file);
    unsigned r = getint(a, k, def, f);
    free(a); free(k); free(f);
    return r;
}
