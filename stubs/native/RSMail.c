/* Stand-in for RSMail.dll, the S/MIME mail engine that class_RSMail_DLL_Declare P/Invokes.
   Built on OpenSSL's libcrypto; only the calls the product makes.
   RSMailInit reads <ini folder>/RSMail.ini: [folder] ReceiveFolder (mails saved by the product
   as files named 1, 2, ...) and [keymanage] KeyRoot, the certificate store (KEYMANAGE):
     <SERIAL>.der / <SERIAL>.p12   certificate / own key, SERIAL = serial number in hex
     RSMailOwner.def (user type/area 1), RSMailCustomer.def (2), RSMailAdmin.def (3):
                                   ":<name>" then "<subject CN>#<serial as XX:XX:..>"
     RSMailCert.def                "File=<SERIAL>.der" / "File=<SERIAL>.p12"
     RSMailPass.def                "<SERIAL>=<own passphrase, encrypted>"
   Calls return 0 (success), 1 (no mail) or -1 with the RSMAILERRINF filled. */
#define _GNU_SOURCE
#include "common.h"
#include <ctype.h>
#include <dirent.h>
#include <stdarg.h>
#include <stdint.h>
#include <unistd.h>
#include <openssl/cms.h>
#include <openssl/err.h>
#include <openssl/pem.h>
#include <openssl/pkcs12.h>
#include <openssl/provider.h>
#include <openssl/x509v3.h>

typedef struct { uint32_t dwErrCode; const char *lpErrMsg; uint32_t dwWinErr; } RSMAILERRINF;

static char g_recv[2048], g_keys[2048], g_msg[1024];
static int g_init;
static const char *DEF[] = { NULL, "RSMailOwner.def", "RSMailCustomer.def", "RSMailAdmin.def" };
static const char KEY[] = "RSMail";

static int fail(RSMAILERRINF **e, uint32_t code, int en, const char *fmt, ...)
{
    va_list a;
    va_start(a, fmt);
    vsnprintf(g_msg, sizeof g_msg, fmt, a);
    va_end(a);
    if (e && *e) { (*e)->dwErrCode = code; (*e)->lpErrMsg = g_msg; (*e)->dwWinErr = en; }
    return -1;
}

/* FAILSYS also reports errno as dwWinErr. */
#define FAIL(code, ...) fail(e, code, 0, __VA_ARGS__)
#define FAILSYS(code, ...) fail(e, code, errno, __VA_ARGS__)
#define NEED_INIT() if (!g_init) return FAIL(100, "RSMailInit has not been called")
#define NEED_KIND(k) if ((k) < 1 || (k) > 3) return FAIL(102, "unknown user type / area %d", (k))

/* A file in the store. */
static char *kp(char *b, const char *fmt, const char *a)
{
    int n = snprintf(b, 2400, "%s/", g_keys);
    snprintf(b + n, 2400 - n, fmt, a);
    return b;
}

static void setdir(char *dst, const char *ini, const char *sec, const char *key, const char *base, const char *sub)
{
    char *v = ini_get(ini, sec, key), *p = jl_path(v);
    if (*p) snprintf(dst, 2048, "%s", p); else snprintf(dst, 2048, "%s/%s", base, sub);
    free(v);
    free(p);
}

int RSMailInit(const char *iniDir, RSMAILERRINF **e)
{
    char ini[2100], *d = jl_path(iniDir);
    const char *base = *d ? d : ".";
    snprintf(ini, sizeof ini, "%s/RSMail.ini", base);
    if (access(ini, R_OK)) { free(d); return FAILSYS(101, "RSMail.ini not found: %s", ini); }
    setdir(g_recv, ini, "folder", "ReceiveFolder", base, "Temp/RecvMail");
    setdir(g_keys, ini, "keymanage", "KeyRoot", base, "KEYMANAGE");
    free(d);
    if (!jl_mkdirs(g_keys)) return FAILSYS(103, "cannot create the key store %s", g_keys);
    OSSL_PROVIDER_load(NULL, "legacy");          /* RC2/3DES PKCS#12 files as Windows exports them */
    OSSL_PROVIDER_load(NULL, "default");
    g_init = 1;
    return 0;
}

void RSMailEncryptPasswd(const char *plain, char *crypt) { jl_crypt(KEY, plain, crypt, 1); }

void RSMailDecryptPasswd(const char *crypt, char *plain) { jl_crypt(KEY, crypt, plain, -1); }

/* ---- certificates ---- */

/* Serial as DER content bytes (a leading 00 where the sign needs it), plain and colon form. */
static void serial(X509 *x, char *plain, char *colon)
{
    const ASN1_INTEGER *s = X509_get0_serialNumber(x);
    const unsigned char *b = ASN1_STRING_get0_data(s);
    int n = ASN1_STRING_length(s), i, pad = n && (b[0] & 0x80);
    if (pad) plain += sprintf(plain, "00"), colon += sprintf(colon, "00");
    *plain = *colon = 0;
    for (i = 0; i < n && i < 40; i++) {
        plain += sprintf(plain, "%02X", b[i]);
        colon += sprintf(colon, "%s%02X", pad || i ? ":" : "", b[i]);
    }
}

/* "<subject CN>#<serial XX:XX:..>" */
static void cert_id(X509 *x, char *id)
{
    X509_NAME *nm = X509_get_subject_name(x);
    int i = X509_NAME_get_index_by_NID(nm, NID_commonName, -1);
    unsigned char *u = NULL;
    char plain[128], colon[160], *c;
    if (i >= 0) ASN1_STRING_to_UTF8(&u, X509_NAME_ENTRY_get_data(X509_NAME_get_entry(nm, i)));
    serial(x, plain, colon);
    snprintf(id, 512, "%.300s", u ? (char *)u : "");
    for (c = id; *c; c++)
        if (*c == '#' || *c == '\r' || *c == '\n') *c = ' ';
    strcat(strcat(id, "#"), colon);
    OPENSSL_free(u);
}

/* SERIAL from an id line. */
static void id_serial(const char *id, char *ser)
{
    for (id = strchr(id, '#') + 1; *id; id++)
        if (*id != ':') *ser++ = *id;
    *ser = 0;
}

/* The first run of exactly 12 digits in the subject: the standard company code. */
static void code12(X509 *x, char *out)
{
    X509_NAME *nm = X509_get_subject_name(x);
    int i, k;
    size_t n;
    unsigned char *u;
    *out = 0;
    for (i = 0; !*out && i < X509_NAME_entry_count(nm); i++) {
        if (ASN1_STRING_to_UTF8(&u, X509_NAME_ENTRY_get_data(X509_NAME_get_entry(nm, i))) < 0) continue;
        for (k = 0; u[k] && !*out; k += n ? n : 1)
            if ((n = strspn((char *)u + k, "0123456789")) == 12) memcpy(out, u + k, 12), out[12] = 0;
        OPENSSL_free(u);
    }
}

/* A certificate file: PKCS#7 (its end-entity certificate) or X.509, DER or PEM. */
static X509 *load_cert(const char *d, size_t n)
{
    BIO *b = BIO_new_mem_buf(d, n);
    const unsigned char *q = (const unsigned char *)d;
    PKCS7 *p7 = d2i_PKCS7(NULL, &q, n);
    STACK_OF(X509) *s;
    X509 *x = NULL;
    int i;
    if (!p7) p7 = PEM_read_bio_PKCS7(b, NULL, NULL, NULL);
    if (p7) {
        s = PKCS7_type_is_signed(p7) ? p7->d.sign->cert : NULL;
        for (i = 0; i < sk_X509_num(s); i++)
            if (!x || X509_check_ca(sk_X509_value(s, i)) == 0) {
                x = sk_X509_value(s, i);
                if (!X509_check_ca(x)) break;
            }
        if (x) X509_up_ref(x);
        PKCS7_free(p7);
    } else {
        q = (const unsigned char *)d;
        if (!(x = d2i_X509(NULL, &q, n)) && BIO_reset(b) >= 0) x = PEM_read_bio_X509(b, NULL, NULL, NULL);
    }
    BIO_free(b);
    return x;
}

static X509 *read_cert(const char *path)
{
    size_t n;
    char *d = jl_read(path, &n);
    X509 *x = d ? load_cert(d, n) : NULL;
    free(d);
    return x;
}

/* The id line of name in a def file, or -1. */
static int def_find(jl_ini *f, const char *name)
{
    int i;
    for (i = 0; i + 1 < f->n; i++)
        if (f->l[i][0] == ':' && !strcmp(f->l[i] + 1, name ? name : "") && strchr(f->l[i + 1], '#')) return i + 1;
    return -1;
}

/* Drops the lines that start with prefix, then adds line. */
static void list_put(const char *file, const char *prefix, const char *line)
{
    jl_ini f;
    int i;
    char b[2400];
    ini_load(&f, kp(b, "%s", file));
    for (i = f.n - 1; i >= 0; i--)
        if (!strncmp(f.l[i], prefix, strlen(prefix))) ini_del(&f, i, i + 1);
    if (line) ini_ins(&f, f.n, strdup(line));
    ini_save(&f, b);
    ini_free(&f);
}

static int store_add(int kind, const char *name, X509 *x, const char *p12, size_t p12n, const char *pass, RSMAILERRINF **e)
{
    char ser[128], col[160], id[512], b[2400], line[700];
    unsigned char *der = NULL;
    int n = i2d_X509(x, &der), i;
    jl_ini f;
    serial(x, ser, col);
    if (n <= 0 || !jl_write(kp(b, "%s.der", ser), der, n)) { OPENSSL_free(der); return FAILSYS(203, "cannot write %s", b); }
    OPENSSL_free(der);
    snprintf(line, sizeof line, "File=%s.der", ser);
    list_put("RSMailCert.def", line, line);
    if (p12) {
        if (!jl_write(kp(b, "%s.p12", ser), p12, p12n)) return FAILSYS(203, "cannot write %s", b);
        snprintf(line, sizeof line, "File=%s.p12", ser);
        list_put("RSMailCert.def", line, line);
        i = snprintf(line, sizeof line, "%s=", ser);
        jl_crypt(KEY, pass && strlen(pass) < 500 ? pass : "", line + i, 1);
        snprintf(id, sizeof id, "%s=", ser);
        list_put("RSMailPass.def", id, line);
    }
    cert_id(x, id);
    ini_load(&f, kp(b, "%s", DEF[kind]));
    if ((i = def_find(&f, name)) >= 0) ini_del(&f, i - 1, i + 1);
    snprintf(line, sizeof line, ":%s", name ? name : "");
    ini_ins(&f, f.n, strdup(line));
    ini_ins(&f, f.n, strdup(id));
    i = ini_save(&f, b);
    ini_free(&f);
    return i ? 0 : FAILSYS(203, "cannot write %s", b);
}

int RSMailImportPKCS12(const char *file, const char *pass, int userType, const char *division, RSMAILERRINF **e)
{
    size_t n;
    char *d;
    const unsigned char *q;
    PKCS12 *p;
    EVP_PKEY *k = NULL;
    X509 *x = NULL;
    int r;
    NEED_INIT();
    NEED_KIND(userType);
    if (!(d = jl_read(file, &n))) return FAILSYS(201, "cannot read %s", file);
    q = (const unsigned char *)d;
    p = d2i_PKCS12(NULL, &q, n);
    if (!p || !PKCS12_parse(p, pass ? pass : "", &k, &x, NULL) || !k || !x)
        r = FAIL(202, "%s is no PKCS#12 file or the passphrase is wrong", file);
    else
        r = store_add(userType, division, x, d, n, pass, e);
    PKCS12_free(p);
    EVP_PKEY_free(k);
    X509_free(x);
    free(d);
    return r;
}

int RSMailImportPKCS7(const char *file, int certArea, const char *customer, RSMAILERRINF **e)
{
    X509 *x;
    int r;
    NEED_INIT();
    NEED_KIND(certArea);
    if (!(x = read_cert(file))) return FAIL(202, "%s holds no certificate", file);
    r = store_add(certArea, customer, x, NULL, 0, NULL, e);
    X509_free(x);
    return r;
}

int RSMailGetDefaultCert(int userType, const char *customer, char **treeChain, char **certId, RSMAILERRINF **e)
{
    jl_ini f;
    int i;
    char b[2400], ser[128], *t;
    X509 *x = NULL;
    BIO *m;
    long n;
    NEED_INIT();
    NEED_KIND(userType);
    ini_load(&f, kp(b, "%s", DEF[userType]));
    if ((i = def_find(&f, customer)) >= 0) {
        id_serial(f.l[i], ser);
        x = read_cert(kp(b, "%s.der", ser));
    }
    ini_free(&f);
    if (i < 0) return FAIL(301, "no certificate for \"%s\"", customer ? customer : "");
    if (!x) return FAIL(302, "certificate file missing: %s", b);
    /* new strings in place of the caller's buffers (they may be shorter) */
    m = BIO_new(BIO_s_mem());
    X509_NAME_print_ex(m, X509_get_issuer_name(x), 0, XN_FLAG_RFC2253 & ~ASN1_STRFLGS_ESC_MSB);
    n = BIO_get_mem_data(m, &t);
    if (treeChain) *treeChain = strndup(t, n);
    if (certId) cert_id(x, b), *certId = strdup(b);
    BIO_free(m);
    X509_free(x);
    return 0;
}

/* Whether any def file still names the serial. */
static int referenced(const char *ser)
{
    jl_ini f;
    int k, i, r = 0;
    char b[2400], s[128];
    for (k = 1; k <= 3 && !r; k++) {
        ini_load(&f, kp(b, "%s", DEF[k]));
        for (i = 0; i < f.n && !r; i++)
            if (strchr(f.l[i], '#')) id_serial(f.l[i], s), r = !strcmp(s, ser);
        ini_free(&f);
    }
    return r;
}

int RSMailRemoveCert(int certArea, const char *customer, const char *treeChain, const char *certId, RSMAILERRINF **e)
{
    jl_ini f;
    int i;
    char b[2400], ser[128], pre[160];
    (void)treeChain;
    NEED_INIT();
    NEED_KIND(certArea);
    ini_load(&f, kp(b, "%s", DEF[certArea]));
    i = def_find(&f, customer);
    if (i < 0 || (certId && *certId && strcmp(certId, f.l[i]))) {
        ini_free(&f);
        return FAIL(301, "no certificate %s for \"%s\"", certId ? certId : "", customer);
    }
    id_serial(f.l[i], ser);
    ini_del(&f, i - 1, i + 1);
    i = ini_save(&f, b);
    ini_free(&f);
    if (!referenced(ser)) {
        remove(kp(b, "%s.der", ser));
        remove(kp(b, "%s.p12", ser));
        snprintf(pre, sizeof pre, "File=%s.", ser);
        list_put("RSMailCert.def", pre, NULL);
        snprintf(pre, sizeof pre, "%s=", ser);
        list_put("RSMailPass.def", pre, NULL);
    }
    return i ? 0 : FAILSYS(203, "cannot write %s", b);
}

/* ---- mails ---- */

/* The smallest mail number above after in the receive folder, or 0. */
static int next_mail(int after)
{
    DIR *d = opendir(g_recv);
    struct dirent *de;
    int best = 0, n;
    while (d && (de = readdir(d)))
        if (de->d_name[strspn(de->d_name, "0123456789")] == 0 && (n = atoi(de->d_name)) > after && (!best || n < best))
            best = n;
    if (d) closedir(d);
    return best;
}

/* A saved mail or MIME file without the UTF-8 BOM that .NET writers put first. */
static char *mail_read(const char *path, size_t *n)
{
    char *m = jl_read(path, n);
    if (m && *n >= 3 && !memcmp(m, "\xEF\xBB\xBF", 3)) memmove(m, m + 3, (*n -= 3) + 1);
    return m;
}

/* An unfolded header field of the entity at m (malloc'd, "" when absent). */
static char *hdr(const char *m, const char *name)
{
    size_t k = strlen(name), n = 0, l;
    char *v = calloc(1, 1);
    const char *p, *e, *s;
    int on = 0;
    for (p = m; *p && *p != '\r' && *p != '\n'; p = *e ? e + 1 : e) {
        e = p + strcspn(p, "\n");
        s = NULL;
        if (*p == ' ' || *p == '\t') { if (on) s = p; }
        else if ((on = !strncasecmp(p, name, k) && p[k] == ':')) s = p + k + 1;
        if (!s) continue;
        l = e - s - (e > s && e[-1] == '\r');
        v = realloc(v, n + l + 2);
        memcpy(v + n, s, l);
        n += l;
        v[n] = 0;
    }
    return jl_trim(v);
}

int RSMailRecvAll(RSMAILERRINF **e)
{
    NEED_INIT();
    return next_mail(0) ? 0 : 1;
}

int RSMailRecv(const char *findSubject, int *mailId, int *crypt, char **from, char **subject, RSMAILERRINF **e)
{
    char p[2100], *m, *s, *ct;
    size_t n;
    int id;
    NEED_INIT();
    for (id = next_mail(0); id; id = next_mail(id)) {
        snprintf(p, sizeof p, "%s/%d", g_recv, id);
        if (!(m = mail_read(p, &n))) continue;
        s = hdr(m, "Subject");
        if (!findSubject || strstr(s, findSubject)) {
            ct = hdr(m, "Content-Type");
            if (mailId) *mailId = id;
            if (crypt) *crypt = strcasestr(ct, "pkcs7-mime") && !strcasestr(ct, "signed-data");
            if (from) *from = hdr(m, "From");
            if (subject) *subject = s; else free(s);
            free(ct);
            free(m);
            return 0;
        }
        free(s);
        free(m);
    }
    return 1;
}

/* The own key and certificate (first entry of RSMailOwner.def). */
static int own_key(const char *pass, EVP_PKEY **k, X509 **x)
{
    jl_ini f, pf;
    int i, ok = 0;
    char b[2400], ser[128], pw[512] = "", *d;
    size_t n, sl;
    const unsigned char *q;
    PKCS12 *p = NULL;
    ini_load(&f, kp(b, "%s", DEF[1]));
    for (i = 0; i < f.n && !strchr(f.l[i], '#'); i++) ;
    if (i < f.n) {
        id_serial(f.l[i], ser);
        sl = strlen(ser);
        ini_load(&pf, kp(b, "%s", "RSMailPass.def"));
        for (i = 0; i < pf.n; i++)
            if (!strncmp(pf.l[i], ser, sl) && pf.l[i][sl] == '=' && strlen(pf.l[i] + sl) < sizeof pw) jl_crypt(KEY, pf.l[i] + sl + 1, pw, -1);
        ini_free(&pf);
        if ((d = jl_read(kp(b, "%s.p12", ser), &n))) {
            q = (const unsigned char *)d;
            p = d2i_PKCS12(NULL, &q, n);
            ok = p && PKCS12_parse(p, pass && *pass ? pass : pw, k, x, NULL);
            PKCS12_free(p);
            free(d);
        }
    }
    ini_free(&f);
    return ok;
}

int RSMailDecryptFile(const char *passPhrase, int mailId, const char *outFile, RSMAILERRINF **e)
{
    char p[2100], *m, *o;
    size_t n;
    BIO *in, *out = NULL;
    CMS_ContentInfo *c;
    EVP_PKEY *k = NULL;
    X509 *x = NULL;
    int r;
    NEED_INIT();
    snprintf(p, sizeof p, "%s/%d", g_recv, mailId);
    if (!(m = mail_read(p, &n))) return FAILSYS(401, "mail %d not found in %s", mailId, g_recv);
    in = BIO_new_mem_buf(m, n);
    c = SMIME_read_CMS(in, NULL);
    o = jl_path(outFile);
    if (!c || OBJ_obj2nid(CMS_get0_type(c)) != NID_pkcs7_enveloped) r = FAIL(402, "mail %d is not S/MIME encrypted", mailId);
    else if (!own_key(passPhrase, &k, &x)) r = FAIL(403, "no own key in the store %s (or wrong passphrase)", g_keys);
    else if (!(out = BIO_new_file(o, "wb"))) r = FAILSYS(404, "cannot write %s", o);
    else if (!CMS_decrypt(c, k, x, NULL, out, 0)) r = FAIL(405, "mail %d can't be decrypted with the own key: %s", mailId, ERR_reason_error_string(ERR_get_error()));
    else r = 0;
    BIO_free(out);
    BIO_free(in);
    CMS_ContentInfo_free(c);
    EVP_PKEY_free(k);
    X509_free(x);
    free(o);
    free(m);
    return r;
}

/* Base64 body of a MIME part (whitespace ignored). */
static char *b64(const char *s, size_t n, size_t *out)
{
    char *t = malloc(n + 1), *o = malloc(n + 4);
    size_t k = 0, i, pad = 0;
    int r;
    for (i = 0; i < n; i++)
        if (isalnum((unsigned char)s[i]) || s[i] == '+' || s[i] == '/' || s[i] == '=') t[k++] = s[i];
    k -= k % 4;
    for (i = k; i && t[i - 1] == '='; i--) pad++;
    r = EVP_DecodeBlock((unsigned char *)o, (unsigned char *)t, k);
    *out = r < 0 ? 0 : r - pad;
    free(t);
    return o;
}

/* Writes a MIME part (entity at s, n bytes) decoded to its output file; returns 0 when not written. */
static int part_out(const char *s, size_t n, const char *name, char *std)
{
    const char *b = s, *end = s + n, *l;
    char *te = hdr(s, "Content-Transfer-Encoding"), *d = NULL;
    size_t dn;
    int ok, empty = 0;
    while (b < end && !empty) {                          /* the body follows the first empty line */
        empty = *b == '\n' || (*b == '\r' && b + 1 < end && b[1] == '\n');
        b = (l = memchr(b, '\n', end - b)) ? l + 1 : end;
    }
    if (!strcasecmp(te, "base64")) b = d = b64(b, end - b, &dn); else dn = end - b;
    ok = jl_write(name, b, dn);
    if (std && dn >= 251) {                              /* CII header: sender code at 27..38 */
        memcpy(std, b + 27, 12);
        std[12] = 0;
        jl_trim(std);
    }
    free(te);
    free(d);
    return ok;
}

int RSMailVerifyFileOutCertForCompanyCode(const char *inFile, const char *outFiles, char *certCompanyCode,
    char *certMailAddress, char *stdCompanyCode, const char *outCertPath, RSMAILERRINF **e)
{
    size_t n;
    char *m = mail_read(inFile, &n), *cd = NULL, *ct, *bd, *p, *q, name2[2100], ccode[13] = "", scode[13] = "";
    const char *dat;
    long cl = 0;
    BIO *b, *bc = NULL;
    CMS_ContentInfo *c;
    ASN1_OCTET_STRING **os;
    STACK_OF(X509) *signers;
    STACK_OF(OPENSSL_STRING) *mails;
    X509 *x = NULL;
    unsigned char *der = NULL;
    int sig, r = 0, k, dl, parts = 0;
    if (certCompanyCode) memset(certCompanyCode, 0, 13);
    if (certMailAddress) memset(certMailAddress, 0, 257);
    if (stdCompanyCode) memset(stdCompanyCode, 0, 13);
    if (!m) return FAILSYS(501, "cannot read %s", inFile);
    b = BIO_new_mem_buf(m, n);
    c = SMIME_read_CMS(b, &bc);
    if (!c || OBJ_obj2nid(CMS_get0_type(c)) != NID_pkcs7_signed) {
        r = FAIL(502, "%s is not an S/MIME signed message", inFile);
        goto done;
    }
    /* the signed content, kept before verifying reads it */
    if (bc) cl = BIO_get_mem_data(bc, &p), cd = memcpy(malloc(cl + 1), p, cl);
    else if ((os = CMS_get0_content(c)) && *os) cl = ASN1_STRING_length(*os), cd = memcpy(malloc(cl + 1), ASN1_STRING_get0_data(*os), cl);
    if (!cd) cd = malloc(1);
    cd[cl] = 0;
    CMS_set1_signers_certs(c, NULL, 0);
    sig = CMS_verify(c, NULL, NULL, bc, NULL, CMS_NO_SIGNER_CERT_VERIFY);
    signers = CMS_get0_signers(c);
    if (sk_X509_num(signers) > 0) x = sk_X509_value(signers, 0);
    sk_X509_free(signers);
    if (x) {
        code12(x, ccode);
        mails = X509_get1_email(x);
        if (certMailAddress && sk_OPENSSL_STRING_num(mails) > 0) strncpy(certMailAddress, sk_OPENSSL_STRING_value(mails, 0), 256);
        X509_email_free(mails);
        if ((dl = i2d_X509(x, &der)) <= 0 || !jl_write(outCertPath, der, dl)) r = FAILSYS(505, "cannot write %s", outCertPath);
        OPENSSL_free(der);
    }
    /* The parts of the content go to the output files in order. Mono hands over only the first
       name of the NUL-separated list, so the second part goes beside it, named like the first
       up to its last '_' and then "Attach.exe" (the name the caller lists second). */
    snprintf(name2, sizeof name2, "%s", outFiles);
    if ((p = strrchr(name2, '_'))) strcpy(p + 1, "Attach.exe"); else *name2 = 0;
    ct = hdr(cd, "Content-Type");
    if (strncasecmp(ct, "multipart/", 10) || !(p = strcasestr(ct, "boundary="))) {
        parts = part_out(cd, cl, outFiles, scode) ? 1 : -1;
    } else {
        p += 9 + (p[9] == '"');
        bd = calloc(1, strlen(p) + 3);
        strncat(strcpy(bd, "--"), p, strcspn(p, "\";\r\n "));
        for (q = strstr(cd, bd); q; q = p) {
            q += strlen(bd);
            if (!strncmp(q, "--", 2)) break;             /* closing delimiter */
            q += strcspn(q, "\n");
            q += *q != 0;
            for (p = strstr(q, bd); p && p[-1] != '\n'; p = strstr(p + 1, bd)) ;
            if (!p) break;
            dat = p - 1 - (p - 1 > q && p[-2] == '\r');   /* the line break before a delimiter is its own */
            k = parts++;
            if (k < 2 && (k ? *name2 : 1) && !part_out(q, dat > q ? dat - q : 0, k ? name2 : outFiles, k ? NULL : scode)) {
                parts = -1;
                break;
            }
        }
        free(bd);
    }
    free(ct);
    if (certCompanyCode) strcpy(certCompanyCode, ccode);        /* zero-filled: the caller reads 12 bytes */
    if (stdCompanyCode) strcpy(stdCompanyCode, scode);
    if (r == 0) {
        if (parts < 0) r = FAILSYS(505, "cannot write %s", outFiles);
        else if (!parts) r = FAIL(502, "%s has no content", inFile);
        else if (!x) r = FAIL(503, "no signer certificate in %s", inFile);
        else if (!sig) r = FAIL(503, "signature of %s does not verify: %s", inFile, ERR_reason_error_string(ERR_get_error()));
        else if (*scode && strcmp(scode, ccode)) r = FAIL(504, "sender code %s does not match the certificate's company code \"%s\"", scode, ccode);
    }
done:
    CMS_ContentInfo_free(c);
    BIO_free(bc);
    BIO_free(b);
    free(cd);
    free(m);
    return r;
}
