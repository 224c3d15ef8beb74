/*
 * Checks how LevelDataReader turns a levels text file into rows of letters and counts its
 * segments. The first test reads the queued rows for level 0 from the default asset root. The
 * second writes a two-segment file under a temporary root, points AssetPaths.Root at it for the
 * test, then puts the old root back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelDataReaderTests
{
    [Fact]
    public void SetLevelQueuesEmptyRowsThenTheGateThenSegmentOneRightToLeft()
    {
        var reader = new LevelDataReader();
        reader.SetLevel(0);

        var rows = new List<string>();
        // Reads 37 rows so that index 36 can be checked; string.Concat joins each row's letters
        // into one string, here always eight letters wide.
        for (int i = 0; i < 37; i++) rows.Add(string.Concat(reader.GetNextRowLetters()));

        Assert.Equal("eeeeeeee", rows[0]);
        Assert.Equal("eeeeeeee", rows[1]);
        Assert.Equal("Geeeeeee", rows[2]);
        Assert.Equal("eeeeeeee", rows[31]);
        Assert.Equal("pppppppp", rows[32]);
        Assert.Equal("eeeeeeee", rows[33]);
        Assert.Equal("gggggggg", rows[36]);
        // The count of 3 comes from the default levels file, not from the rows read above.
        Assert.Equal(3, reader.GetLevelCount());
    }

    // A blank line closes a segment, and so does the end of the file.
    [Fact]
    public void BlankLinesAndTheEndOfTheFileCloseSegments()
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(root, "Resources"));
        // The first segment is closed by the blank line, and the second by the end of the text,
        // which has no trailing newline.
        File.WriteAllText(Path.Combine(root, "Resources", "levels.txt"), "#level:1-1\nbbbbbbbb\n\n#level:2-1\ngggggggg");
        // The old root is saved so the finally block can restore it, because other tests read the
        // default file.
        string assets = AssetPaths.Root;
        AssetPaths.Root = root;
        try
        {
            var reader = new LevelDataReader();
            Assert.Equal(2, reader.GetLevelCount());
            // Each segment's eight identical letters come back once each, in file order: b, then
            // g.
            Assert.Equal(new[] { "b", "g" }, reader.GetAllLetters());
        }
        finally
        {
            AssetPaths.Root = assets;
        }
    }
}
