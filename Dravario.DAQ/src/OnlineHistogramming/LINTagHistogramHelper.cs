/*
 * Computes a histogram range centred on zero, widened by half a bin on each side, and how many
 * bins cover it.
 */
namespace Dravario.DAQ.OnlineHistogramming;

public class LINTagHistogramHelper
{
    
    public static int GetHistogramStart(uint histogramLength, uint binsize)
    {
        uint halfbin = binsize / 2;
       // Length 1000 with bin 10 gives -1005.
       return -(int)histogramLength - (int)halfbin;
    }

    public static int GetHistogramEnd(uint histogramLength, uint binsize)
    {
        uint halfbin = binsize / 2;
        return (int)histogramLength + (int)halfbin;
    }

    public static int getBinNumber(uint histogramLength, uint binsize)
    {
        // The span is 2 × (length + halfbin); length 1000 and bin 10 give 2010 / 10 = 201 bins.
        var span = GetHistogramEnd(histogramLength,binsize) - GetHistogramStart(histogramLength,binsize);
        var numberOfBins = (int)(span / binsize);

        return numberOfBins;
    }
    

}
