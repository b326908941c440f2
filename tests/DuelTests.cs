/*
 * Covers the program from two ends: the example host driven by a typed key script, and Global's
 * stored settings surviving a quit and a fresh start.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DuelTests : GameTest
{
    [Fact]
    public void ExampleHostStartsTheDuelFromTypedKeysAndTheClockRuns()
    {
        StringWriter output = new StringWriter();
        // One event per line, "seconds key down|up"; the unreadable third line is reported and
        // skipped rather than stopping the run.
        List<Program.KeyEvent> keys = Program.ReadInput(new StringReader("0.2 Space down\n0.3 Space up\nbad line\n"), output);
        Program.Run(keys, output, 20f);
        string shown = output.ToString();
        Assert.Contains("line 3 skipped: bad line", shown);
        Assert.Contains("Ready", shown);
        Assert.Contains("Go!", shown);
        Assert.Contains("Clock 3:00", shown);
        Assert.Contains("Clock 2:50", shown);
        Assert.Contains("Storage written: <?xml", shown);
    }

    [Fact]
    public void GlobalWakesOnEmptyPrefsWithDefaultsAndReadsThemBackAfterARestart()
    {
        Load("Soccer Duel");
        Assert.Equal(1, Global.Storage.Difficulty);
        Assert.Equal("FRA", Global.NationCodes[Global.Storage.PlayNation]);
        Assert.Equal(-1, Global.Storage.QualityLevel);
        Global.Storage.Difficulty = 2;
        // Quitting has to write Storage to the prefs file, since after the reset that file is the
        // only way Difficulty 2 can come back.
        Host.Quit();

        Host.Reset();
        // Set again after the reset, as the constructor does, so the second run reads the file the
        // first one wrote.
        PlayerPrefs.Path = prefsPath;
        Global.Storage = new Global.Data();
        Load("Soccer Duel");
        Assert.Equal(2, Global.Storage.Difficulty);
    }
}
