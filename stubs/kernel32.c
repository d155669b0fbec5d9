/* Stand-in for Windows' kernel32: the three calls src/FormatCheckDLL_Load.cs makes, over dlopen, dlsym and dlclose.
   Built as libkernel32.so beside the assembly, where Mono finds it for DllImport("kernel32"). */
#include <dlfcn.h>

void *LoadLibraryA(const char *lpFileName)
{
	return dlopen(lpFileName, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *hModule, const char *lpProcName)
{
	return dlsym(hModule, lpProcName);
}

int FreeLibrary(void *hModule)
{
	return dlclose(hModule) == 0;
}
