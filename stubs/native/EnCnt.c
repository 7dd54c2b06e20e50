/* Stand-in for EnCnt.DLL: its password encryption (fnEnCnt_Config_EncPasswd / DecPasswd,
   reversible, printable, same length as the input) and its certificate store
   (fnEnCnt_Cert_OImpoert / fnEnCnt_Cert_Odelete): one certificate file per company in
   KEYMANAGE/EnCnt under the current directory (the install folder the programs change to). */
#include "common.h"

void fnEnCnt_Config_EncPasswd(const char *plain, char *enc) { jl_crypt("EnCnt", plain, enc, 1); }

void fnEnCnt_Config_DecPasswd(const char *enc, char *plain) { jl_crypt("EnCnt", enc, plain, -1); }

static void store(char *b, size_t n, const char *company)
{
    char *c;
    snprintf(b, n, "KEYMANAGE/EnCnt/%s.cer", company ? company : "");
    for (c = b + 16; *c; c++)                  /* the name stays one file name */
        if (*c == '/' || *c == '\\') *c = '_';
}

/* 0: stored; -1: no company or no certificate file; -2: the store can't be written. */
int fnEnCnt_Cert_OImpoert(const char *certPath, const char *company)
{
    char dst[4096];
    size_t n;
    char *d = jl_read(certPath, &n);
    int r = -1;
    if (d && n && company && *company) {
        store(dst, sizeof dst, company);
        r = jl_mkdirs("KEYMANAGE/EnCnt") && jl_write(dst, d, n) ? 0 : -2;
    }
    free(d);
    return r;
}

void fnEnCnt_Cert_Odelete(const char *company)
{
    char dst[4096];
    store(dst, sizeof dst, company);
    remove(dst);
}
