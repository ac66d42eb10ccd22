/// <summary>
/// Wraps an integer into the inclusive range from min to max, swapping the bounds if they are
/// reversed; in 0..2, 5 gives 2 and -1 gives 2.
/// </summary>
public static class IntExtensions
{
    public static int Repeat(this int self, int min, int max)
    {
        if (min > max)
        {
            var temp = min;
            min = max;
            max = temp;
        }
        var range = max - min + 1;
        self -= min;
        if (self >= 0)
        {
            return (self % range) + min;
        }
        else
        {
            return ((self + 1) % range) + max;
        }
    }
}
