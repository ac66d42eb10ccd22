/// <summary>
/// Holds three public integers, Jobid, Joblevel and JobExp, all defaulting to zero.
/// </summary>
public class NowJOBStatus
{
    public int Jobid;
    public int Joblevel;
    public int JobExp;

}
