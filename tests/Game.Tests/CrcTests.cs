/*
 * Checks that CpCrc32.Compute gives the standard CRC-32 check value for the nine-digit string.
 */
using SELLEVIK.Zenbevan.Core;
using Xunit;

public class CrcTests
{
    [Fact]
    public void Crc32OfTheCheckStringIsTheStandardValue()
    {
        Assert.Equal(0xCBF43926u, CpCrc32.Compute("123456789"));
    }
}
