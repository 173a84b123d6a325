/// <summary>
/// Returns true if each arr[i] lies within [minInclusive[i], maxInclusive[i]]; both bound arrays
/// need at least arr.Length entries, and an empty arr gives true.
/// </summary>
public static class ArraysExtensions 
{
    public static bool IsBetween(this float[] arr, float[] minInclusive, float[] maxInclusive)
    {
        for(int i = 0; i < arr.Length; i++)
        {
            if (arr[i] < minInclusive[i] || arr[i] > maxInclusive[i])
            {
                return false;
            }
        }

        return true;
    }
}
