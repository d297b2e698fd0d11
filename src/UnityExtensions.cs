/// <summary>
/// Shuffles an array in place with the given Random. Each step swaps position i with a random j
/// from 0 to i, so an element may stay put.
/// </summary>
public static class UnityExtensions
{
    // Fisher-Yates, in place
    public static void Shuffle<T>(System.Random random, T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T item = array[i];
            array[i] = array[j];
            array[j] = item;
        }
    }
}
