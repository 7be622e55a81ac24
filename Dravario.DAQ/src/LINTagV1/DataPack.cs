/*
 * The tags of one /data frame of the tagger.
 */
namespace Dravario.DAQ.LINTagV1;

public class DataPack
{
    public DataPack(RawEvent[] data) => Data = data;

    public RawEvent[] Data { get; }

    public int Length => Data.Length;
}
