/*
 * Stand-in for the image-processing plug-in (ImageProcessing.dll) that NativeGlobals loads: the
 * real one is outside code that can't be had. ProcessImage does inversion and histogram stretch
 * for real and passes every other step (FFC, direct X removal, sharpness, contrast, display
 * enhancement) through unchanged.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* The bits of nFlags and the indexes of pdParams, in the order of Form1's processing fields. */
enum { FLAG_HISTOGRAM = 1 << 2, FLAG_INVERSION = 1 << 6 };
enum { PARAM_HISTO_LOWER = 1, PARAM_HISTO_UPPER = 2 };

/* Histogram stretch: the lower and upper thresholds are the percentages of pixels that are
 * clipped to black and to white; the levels between are spread over the full range. */
static void Stretch(uint16_t *pusImage, int nPixels, int nMax, double dLower, double dUpper)
{
	int *pnHistogram = calloc(nMax + 1, sizeof(int));
	int nLow = 0, nHigh = nMax, nCount = 0, i;
	for (i = 0; i < nPixels; i++)
		pnHistogram[pusImage[i] > nMax ? nMax : pusImage[i]]++;
	while (nLow < nMax && (nCount += pnHistogram[nLow]) <= nPixels * dLower / 100.0)
		nLow++;
	nCount = 0;
	while (nHigh > 0 && (nCount += pnHistogram[nHigh]) <= nPixels * dUpper / 100.0)
		nHigh--;
	free(pnHistogram);
	if (nHigh <= nLow)
		return;
	for (i = 0; i < nPixels; i++) {
		int v = pusImage[i] < nLow ? 0 : (pusImage[i] > nHigh ? nMax : (int)((double)(pusImage[i] - nLow) * nMax / (nHigh - nLow)));
		pusImage[i] = (uint16_t)v;
	}
}

int ProcessImage(const uint16_t *pusIn, uint16_t *pusOut, int nWidth, int nHeight, int nBitDepth, int nFlags, const double *pdParams)
{
	int nPixels = nWidth * nHeight, nMax = (1 << (nBitDepth > 0 && nBitDepth <= 16 ? nBitDepth : 16)) - 1, i;
	if (!pusIn || !pusOut || nPixels <= 0 || !pdParams)
		return -2;
	memcpy(pusOut, pusIn, (size_t)nPixels * 2);
	if (nFlags & FLAG_HISTOGRAM)
		Stretch(pusOut, nPixels, nMax, pdParams[PARAM_HISTO_LOWER], pdParams[PARAM_HISTO_UPPER]);
	if (nFlags & FLAG_INVERSION)
		for (i = 0; i < nPixels; i++)
			pusOut[i] = (uint16_t)(nMax - (pusOut[i] > nMax ? nMax : pusOut[i]));
	return 0;
}
