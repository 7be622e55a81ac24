/*
 * Holds one decoded stream event as plain public fields with no behaviour; the inline comments
 * give each field's role.
 */
namespace Dravario.DAQ.OnlineHistogramming;

public class LINCamV3StreamEvent
{
    /// <summary>
    /// All fields start at their default of zero.
    /// </summary>
    public LINCamV3StreamEvent(){}
    
    public ulong Ms; // ms part of the counter

    public ushort X; // global

    public ushort Y; // global

    public ushort A; // global

    public ushort Q1; // start ch1
    
    public ushort Q2; // start ch2

    public ushort Q3; // start ch3

    public ushort Q4; // start ch4

    public ushort Q5; // start ch5/stop1

    public ushort Q6; // start ch6/stop2

    public ushort Q7; // start ch7/stop3

    public ushort Q8; // start ch8/start8

    public ushort Q9; // reserved

    public ushort Q10; // reserved

    public ushort Q11; // reserved

    public ushort Q12; // reserved

    public ushort Dt; // delta from last X

    public long StartTime;
    public long StopTime;
}
