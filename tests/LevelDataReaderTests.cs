using System.Collections.Generic;
using Xunit;

public class LevelDataReaderTests
{
    [Fact]
    public void SetLevelQueuesEmptyRowsThenTheGateThenSegmentOneRightToLeft()
    {
        var reader = new LevelDataReader();
        reader.SetLevel(0);

        var rows = new List<string>();
        for (int i = 0; i < 37; i++) rows.Add(string.Concat(reader.GetNextRowLetters()));

        Assert.Equal("eeeeeeee", rows[0]);
        Assert.Equal("eeeeeeee", rows[1]);
        Assert.Equal("Geeeeeee", rows[2]);
        Assert.Equal("eeeeeeee", rows[31]);
        Assert.Equal("pppppppp", rows[32]);
        Assert.Equal("eeeeeeee", rows[33]);
        Assert.Equal("gggggggg", rows[36]);
        Assert.Equal(3, reader.GetLevelCount());
    }
}
