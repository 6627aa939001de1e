/*
 * Checks that the level, daily-level and hidden-word data load as expected and that the shipped
 * level data passes the editor-only check without warnings. The first test reads the data the
 * scene already loaded through StaticData.self. It then parses a hand-written CRLF word list from
 * a temporary folder by calling Init and ParseExtraWord on a fresh StaticData. The second test
 * parses the level JSON twice, with and without the test-JSON switch, and scans only the log text
 * written during each parse.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void StaticDataParsesTheShippedFiles()
    {
        // Constructing the run builds the scene and steps one frame before StaticData.self is
        // read.
        var r = new Run();
        var data = StaticData.self;
        Assert.Equal(2, data.pickers.Count);
        Assert.All(data.pickers, p => Assert.Equal(2, p.packs.Count));
        Assert.Equal(20, data.global_levels.Count);
        Assert.Equal(Enumerable.Range(0, 20), data.global_levels.Select(l => l.globalInd));
        Assert.Equal("CAT", data.global_levels[0].all_letters);
        Assert.Equal(string.Empty, data.global_levels[0].common_letter);
        Assert.Equal("W", data.pickers[0].packs[1].levels[0].common_letter);
        Assert.Contains("PLANE", data.global_levels[3].answers);
        Assert.True(data.extra_words.ContainsKey("PEN"));
        Assert.DoesNotContain(data.extra_words.Keys, w => w.Contains("\r") || w.Length < 2);
        var shipped = Resources.folder;
        // Resources are read from a new empty temporary folder, and the finally block puts the
        // shipped folder back so later loads see the real files again.
        Resources.folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText(Path.Combine(Resources.folder, "extra_words.txt"), "pen\r\na\r\n");
        var crlf = new StaticData();
        try
        {
            crlf.Init();
            crlf.ParseExtraWord();
        }
        finally { Resources.folder = shipped; }
        Assert.Equal(new[] { "PEN" }, crlf.extra_words.Keys);
        Assert.Equal(6, data.daily_levels.Count);
        Assert.Equal(4, data.daily_levels[0].matrix);
        Assert.Equal("CAT0DOG0EMU00000", data.daily_levels[0].letters);
    }

    [Fact]
    public void ShippedLevelsPassTheEditorCheck()
    {
        var r = new Run(null, "DebugSetting.Debug_Active=true", "DebugSetting.useTestJson=true");
        // The warnings checked below come from the editor data check, so the run pretends to be in
        // the editor.
        Application.isEditor = true;
        foreach (var test in new[] { false, true })
        {
            OverallScript.self.debug.useTestJson = test;
            var data = new StaticData();
            data.Init();
            // Only the log written after this offset is searched, so a warning from the other pass
            // or from scene start-up cannot fail this pass.
            int start = r.log.Length;
            data.ParseLevelJson();
            Assert.DoesNotContain("WARNING", r.log.ToString(start, r.log.Length - start));
            Assert.NotEmpty(data.global_levels);
        }
        Application.isEditor = false;
    }
}
