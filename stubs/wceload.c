/* Stand-in for wceload.exe, the CAB installer of Windows CE, built beside mbrowser.exe:
   it prints the name of the file that it was given and exits 0. */
#include <stdio.h>

int main(int argc, char **argv)
{
	printf("wceload %s\n", argc > 1 ? argv[1] : "");
	return 0;
}
