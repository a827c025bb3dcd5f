/* Stand-in for the device driver's vcndrvms.dll, whose hardware configuration dialog can't be had here:
   built under that file name and found on LD_LIBRARY_PATH, it says that the dialog was opened. */
#include <stdio.h>

int xlPopupHwConfig(void *reserved, int wait)
{
	printf("vcndrvms.dll: hardware configuration opened\n");
	fflush(stdout);
	return 0;
}
