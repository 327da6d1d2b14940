/*
 * Stand-in for the three functions of Windows' kernel32.dll that the program's NativeGlobals
 * imports (LoadLibraryW, GetProcAddress, FreeLibrary), over dlopen, dlsym and dlclose. Mono
 * reaches it through the dllmap in the exe's App.config. Like Windows, LoadLibraryW looks in the
 * program's folder (where this library is placed) first, and FreeLibrary(NULL) fails cleanly.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

void *LoadLibraryW(const uint16_t *pwcName)
{
	char acName[1024], acPath[2048];
	Dl_info Info;
	int i;
	if (!pwcName)
		return NULL;
	for (i = 0; pwcName[i] && i < (int)sizeof(acName) - 1; i++)
		acName[i] = (char)(pwcName[i] == '\\' ? '/' : pwcName[i]);
	acName[i] = 0;
	if (acName[0] != '/' && dladdr((void *)LoadLibraryW, &Info) && Info.dli_fname && strrchr(Info.dli_fname, '/')) {
		snprintf(acPath, sizeof(acPath), "%.*s/%s", (int)(strrchr(Info.dli_fname, '/') - Info.dli_fname), Info.dli_fname, acName);
		if (access(acPath, F_OK) == 0)
			return dlopen(acPath, RTLD_NOW | RTLD_LOCAL);
	}
	return dlopen(acName, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *hModule, const char *pcProcName)
{
	return (hModule && pcProcName) ? dlsym(hModule, pcProcName) : NULL;
}

int FreeLibrary(void *hModule)
{
	return (hModule && dlclose(hModule) == 0) ? 1 : 0;
}
