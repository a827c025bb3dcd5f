/* Stand-in for the three kernel32 calls of the Hardware Configuration button, which Windows lacks here:
   preloaded into the console (LD_PRELOAD), since Mono binds DllImport("kernel32.dll") to its own process. */
#include <dlfcn.h>

void *LoadLibrary(const char *name)
{
	return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
	return dlsym(module, name);
}

int FreeLibrary(void *module)
{
	return dlclose(module) == 0;
}
