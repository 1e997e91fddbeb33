using UnityEngine;

public static class NumericExtensions
{
    /// Returns the original number with ordinal indicator (st, nd, rd, or th)
    public static string Ordinal(this int number)
    {
        // Taking the tens digit makes 11, 12, 13, 111 and 112 end in "th". For example, 112 has
        // tens digit 1, giving "112th", while 122 gives "122nd".
        int lastDigit = number % 10;
        float secondLastDigit = Mathf.Floor(number / 10f) % 10f;

        // 11,12,13 all end in 'th' not 'st','nd','rd'
        if (secondLastDigit == 1) { return number + "th"; }

        switch (lastDigit)
        {
            case 1:
                return number + "st";
            case 2:
                return number + "nd";
            case 3:
                return number + "rd";
            default:
                return number + "th";
        }
    }
}
