/*
 * Stand-in for the FFC calculator (ffc_calculator.exe in the program's folder), an outside
 * program. Usage: ffc_calculator.exe IMAGES_FOLDER FFC_FILE_NAME OUTPUT_FOLDER STRIPE_FILTER BINNING
 * It averages every raw 16-bit image (*.raw) of IMAGES_FOLDER that has the size of the first one
 * into OUTPUT_FOLDER/FFC_FILE_NAME.raw, a flat-field file that Image correction loads. The stripe
 * filter and binning flags are accepted and, the images being already binned or not, not used.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int main(int argc, char **argv)
{
	DIR *pDir;
	struct dirent *pEntry;
	double *pdSum = NULL;
	uint16_t *pusImage = NULL;
	long lSize = -1;
	int nImages = 0;
	char acPath[4096];
	FILE *pFile;
	if (argc < 4) {
		fprintf(stderr, "usage: %s IMAGES_FOLDER FFC_FILE_NAME OUTPUT_FOLDER [STRIPE_FILTER BINNING]\n", argv[0]);
		return 2;
	}
	pDir = opendir(argv[1]);
	if (!pDir) {
		perror(argv[1]);
		return 1;
	}
	while ((pEntry = readdir(pDir)) != NULL) {
		size_t n = strlen(pEntry->d_name);
		long i, lThis;
		if (n < 4 || strcmp(pEntry->d_name + n - 4, ".raw") != 0)
			continue;
		snprintf(acPath, sizeof(acPath), "%s/%s", argv[1], pEntry->d_name);
		if (!(pFile = fopen(acPath, "rb")))
			continue;
		fseek(pFile, 0, SEEK_END);
		lThis = ftell(pFile);
		fseek(pFile, 0, SEEK_SET);
		if (lSize < 0) {
			lSize = lThis;
			pdSum = calloc(lSize / 2 + 1, sizeof(double));
			pusImage = malloc(lSize + 2);
		}
		if (lThis == lSize && (long)fread(pusImage, 1, lSize, pFile) == lSize) {
			for (i = 0; i < lSize / 2; i++)
				pdSum[i] += pusImage[i];
			nImages++;
		}
		fclose(pFile);
	}
	closedir(pDir);
	if (nImages == 0) {
		fprintf(stderr, "no raw image in %s\n", argv[1]);
		return 1;
	}
	for (long i = 0; i < lSize / 2; i++)
		pusImage[i] = (uint16_t)(pdSum[i] / nImages + 0.5);
	snprintf(acPath, sizeof(acPath), "%s/%s.raw", argv[3], argv[2]);
	if (!(pFile = fopen(acPath, "wb")) || (long)fwrite(pusImage, 1, lSize, pFile) != lSize) {
		perror(acPath);
		return 1;
	}
	fclose(pFile);
	printf("%s: average of %d images\n", acPath, nImages);
	return 0;
}
