/* Stand-in for CCCom.DLL: the password encryption of SyvoTro.ini and the DB password columns
   (fnCCCom_Password_Encrypt / fnCCCom_Password_Decrypt, called through class_JalleLio_DLL_Declare
   str_Encryption_S / str_Decryption_S). Reversible, printable, same length as the input. */
#include "common.h"

void fnCCCom_Password_Encrypt(const char *plain, char *enc) { jl_crypt("CCCom", plain, enc, 1); }

void fnCCCom_Password_Decrypt(const char *enc, char *plain) { jl_crypt("CCCom", enc, plain, -1); }
