/* Stand-in for the HI-PRO programmer's native API DLL (HIP32401.DLL), which no registry serves, for Mono on Linux:
   no HI-PRO answers on any port or on USB, so connecting and every call to the box fail and the last error says why.
   Only the port lock between applications, which needs no box, works. Error codes follow HiProProgrammer.HiProError. */
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define ERR_HIPRO_IN_USE 100
#define ERR_HIPRO_NO_CONFIG 104
#define ERR_OPEN_COMM 202
#define ERR_USER_NOT_LOGGED_IN 205
#define ERR_PARAM 217
#define ERR_UNKNOWN 255

static int lastError = 0;
static int lockCount = 0;
static int lockFile = -1;

static int fail(int error) { lastError = error; return 0; }

/* The port lock between applications: an exclusive flock on hip32401.lock in the temp folder ($TMPDIR, else /tmp),
   held while this process has taken more locks than it has given back (each lock is matched by an unlock). While
   another process holds it, LockComPort fails at once with Err_HiProInUse; the system drops it when its holder ends. */
int LockComPort(void)
{
    if (lockCount == 0)
    {
        char path[4096];
        const char *dir = getenv("TMPDIR");
        snprintf(path, sizeof path, "%s/hip32401.lock", dir != NULL && dir[0] != '\0' ? dir : "/tmp");
        int file = open(path, O_RDONLY | O_CREAT, 0666);
        if (file < 0)
        {
            return fail(ERR_UNKNOWN);
        }
        if (flock(file, LOCK_EX | LOCK_NB) != 0)
        {
            close(file);
            return fail(ERR_HIPRO_IN_USE);
        }
        lockFile = file;
    }
    lockCount++;
    return 1;
}

int UnLockComPort(void)
{
    if (lockCount == 0)
    {
        return fail(ERR_PARAM);
    }
    if (--lockCount == 0)
    {
        flock(lockFile, LOCK_UN);
        close(lockFile);
        lockFile = -1;
    }
    return 1;
}
unsigned char GetLastHiProError(void) { return (unsigned char)lastError; }

/* Opening the port named in the settings ("COM3,19200") finds no HI-PRO behind it. */
int SetComSettings(const char *comParam, int save) { return fail(comParam == NULL || strncmp(comParam, "COM", 3) != 0 ? ERR_PARAM : ERR_OPEN_COMM); }
int GetComSettings(char *comParam) { if (comParam != NULL) comParam[0] = '\0'; return fail(ERR_HIPRO_NO_CONFIG); }
/* Leaving USB mode needs no box; entering it finds no HI-PRO on USB. */
int SetUsbSettings(int useUsbDrv, int save, int test) { if (useUsbDrv) return fail(ERR_OPEN_COMM); lastError = 0; return 1; }

int Login(int ownerId) { return fail(ERR_OPEN_COMM); }
int LoggedIn(int ownerId) { return fail(ERR_USER_NOT_LOGGED_IN); }
int AnyLoggedIn(void) { return fail(ERR_USER_NOT_LOGGED_IN); }
int Logout(void) { return fail(ERR_USER_NOT_LOGGED_IN); }

/* Everything else talks to a box that no one can have logged in to. */
int GetDeviceType(int *deviceType) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SystemReset(void) { return fail(ERR_USER_NOT_LOGGED_IN); }
int GetSystemStatus(int *status) { return fail(ERR_USER_NOT_LOGGED_IN); }
int GetSystemID(char *name, char *monVersion, char *version, char *serialNo, char *dllVersion) { return fail(ERR_USER_NOT_LOGGED_IN); }
int GetExtendedSN(char *serialNo) { return fail(ERR_USER_NOT_LOGGED_IN); }
int GetHiProUserID(char *id) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetHiProUserID(const char *id) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetHIInterfaceToDefault(void) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetEnable50mAbat(int enable) { return fail(ERR_USER_NOT_LOGGED_IN); }
int AllocateOutputBuffer(unsigned short bufSize) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetSelectedHI(int ear) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetInputThresholdVoltage(unsigned char value) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetIICComSpec(unsigned char dataPin, unsigned char speed, unsigned char sendAck, unsigned char devAddr) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetOutputBitStream(void *bitStream) { return fail(ERR_USER_NOT_LOGGED_IN); }
int ExecuteCommandSequence(unsigned char number) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetEnableIO(int enable) { return fail(ERR_USER_NOT_LOGGED_IN); }
int StartIICRead(unsigned short blockSize, unsigned char *status) { return fail(ERR_USER_NOT_LOGGED_IN); }
int GetInputData(void *bitStream) { return fail(ERR_USER_NOT_LOGGED_IN); }
int StartIICWrite(unsigned short clockStartBit, unsigned short blockSize, unsigned char *status) { return fail(ERR_USER_NOT_LOGGED_IN); }
int GetInputDataLines(unsigned char *lineData) { return fail(ERR_USER_NOT_LOGGED_IN); }
int LearnCommandSequence(unsigned char number) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetOutput4Specification(unsigned char lowSpec, unsigned char highSpec, unsigned char upDownSpec) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetOutput3Specification(unsigned char lowSpec, unsigned char highSpec, unsigned char upDownSpec) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetOutputDataLines(unsigned char lineData) { return fail(ERR_USER_NOT_LOGGED_IN); }
int EndCommandSequence(void) { return fail(ERR_USER_NOT_LOGGED_IN); }
int SetInputTimingComSpec(unsigned char dataPin, int startOnEdgeDown, int endOnEdgeDown, unsigned short lowLevel,
                          unsigned short highLevel, unsigned short dataBits, unsigned short timeOut) { return fail(ERR_USER_NOT_LOGGED_IN); }
int StartDataInput(unsigned short repCount) { return fail(ERR_USER_NOT_LOGGED_IN); }
