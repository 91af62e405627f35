/*
 * Tests the ini reader and writer, the undo action manager and the flag helper. Each instance gets
 * its own temporary folder name. The folder is created only when a test writes an ini file, and
 * Dispose deletes it if it exists. xUnit builds a new instance for each test, so the tests share
 * no files.
 */
using System;
using System.IO;
using Xunit;
using Zenvodor.Utilities;
using Zenvodor.Utilities.Undo;

public class UtilitiesTests : IDisposable
{
    private readonly string mFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(mFolder))
            Directory.Delete(mFolder, true);
    }

    /// <summary>
    /// Writes the lines as test.ini in the folder, then builds the document from the file name and
    /// the folder and reads it.
    /// </summary>
    private IniDocument ReadIni(params string[] lines)
    {
        Directory.CreateDirectory(mFolder);
        File.WriteAllLines(System.IO.Path.Combine(mFolder, "test.ini"), lines);
        IniDocument doc = new IniDocument("test.ini", mFolder);
        doc.Read();
        return doc;
    }

    [Fact]
    public void IniReadsSectionsAndKeysAndSkipsComments()
    {
        // Comment lines starting with ; or #, and blank lines, are skipped, and spaces around =
        // are trimmed, so General holds one key.
        IniDocument doc = ReadIni("; comment", "[General]", "AOPath = /games/ao", "", "# other=comment", "[MySkills]", "Chemistry=1200.5");

        Assert.Equal(new[] { "General", "MySkills" }, doc.Sections.Keys);
        Assert.Equal("/games/ao", doc["General"]["AOPath"]);
        Assert.Single(doc["General"]);
        Assert.Equal("1200.5", doc["MySkills"]["Chemistry"]);
    }

    [Fact]
    public void IniMalformedLineThrowsNamingFileAndLine()
    {
        // The third line has no =, so reading fails, and the message gives the file and the line
        // number counted from 1.
        IniParseException ex = Assert.Throws<IniParseException>(() => ReadIni("[General]", "AOPath=x", "no equals sign"));
        Assert.Contains("test.ini", ex.Message);
        Assert.Contains("line 3", ex.Message);
    }

    [Fact]
    public void IniSetDefaultFillsOnlyAbsentKeys()
    {
        IniDocument doc = ReadIni("[Client]", "ProcessSplitter=300");
        // SetDefault keeps the existing 300, and it adds the absent key along with its section.
        doc.SetDefault("Client", "ProcessSplitter", "200");
        doc.SetDefault("General", "AOPath", "");

        Assert.Equal("300", doc["Client"]["ProcessSplitter"]);
        Assert.Equal("", doc["General"]["AOPath"]);
    }

    [Fact]
    public void IniWriteThenReadGivesSameDocumentAndMissingFileReadsEmpty()
    {
        IniDocument doc = new IniDocument("written.ini", mFolder);
        // Reading a file that does not exist leaves the document empty rather than throwing.
        doc.Read();
        Assert.Empty(doc.Sections);

        doc["General"]["DataPath"] = "/data/ao crafter";
        doc["MySkills"]["Chemistry"] = "1200";
        // A space in the key and an = in the value must survive writing and reading back, so the
        // writer and reader agree on where the key ends.
        doc["MySkills"]["Nano Programming"] = "a=b";
        doc.Write();

        IniDocument copy = new IniDocument("written.ini", mFolder);
        copy.Read();
        Assert.Equal(doc.Sections.Keys, copy.Sections.Keys);
        foreach (string section in doc.Sections.Keys)
            Assert.Equal(doc[section], copy[section]);
    }

    private class AddAction : AbstractAction
    {
        public int Value;
        /// <summary>
        /// The counter shows each Do and Undo that the manager runs.
        /// </summary>
        protected override void DoCore() { Value++; }
        protected override void UndoCore() { Value--; }
    }

    [Fact]
    public void ActionManagerExecutesUndoesAndRedoes()
    {
        ActionManager manager = new ActionManager();
        AddAction action = new AddAction();

        // RecordAction runs the action as well as storing it, hence the value 1.
        manager.RecordAction(action);
        Assert.Equal(1, action.Value);
        manager.Undo();
        Assert.Equal(0, action.Value);
        Assert.True(manager.CanRedo);
        manager.Redo();
        Assert.Equal(1, action.Value);

        manager.Undo();
        // Recording after an undo clears what could be redone, and the undone action stays at 0.
        manager.RecordAction(new AddAction());
        Assert.False(manager.CanRedo);
        Assert.Equal(0, action.Value);
    }

    [Flags]
    private enum TestFlags { None = 0, A = 1, B = 2, AB = 3 }

    [Fact]
    public void FlagIsSetInBothCallForms()
    {
        TestFlags value = TestFlags.A;

        Assert.True(Flag.IsSet(value, TestFlags.A));
        Assert.False(Flag.IsSet(value, TestFlags.B));
        Assert.True(value.IsSet<TestFlags>(TestFlags.A));
        // With only A set, the AB mask is false, so every bit of the mask must be set.
        Assert.False(value.IsSet<TestFlags>(TestFlags.AB));
    }
}
