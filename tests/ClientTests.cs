/*
 * Tests the client's tradeskill controls, MainForm, SettingsForm and SummaryList against a small
 * tradeskill set saved into a fresh database in a temp folder. The constructor also makes that
 * folder the current directory, so files the client writes next to it end up there. It saves four
 * processes as four tradeskills of the "Armor" group, keeps the Set Bracer one in mBracer, and
 * clears Program.MySkills. Dispose restores the current directory before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AOCrafter.Client;
using AOCrafter.Client.Data;
using AOCrafter.Core;
using Xunit;
using Zenvodor.Data.AO;

// The databases and Program.MySkills are static, so these tests run alone.
[CollectionDefinition("Client", DisableParallelization = true)]
public class ClientCollection { }

[Collection("Client")]
public class ClientTests : IDisposable
{
    private readonly string mFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
    private readonly string mDirectory = Environment.CurrentDirectory;
    private readonly Form mForm = new Form();
    private Tradeskill mBracer;

    /// <summary>
    /// Bracer = etched shard + plain bracer; the shard is etched with the tool (selected, the first
    /// alternative) or the perk; the plain bracer is made by a linked tradeskill.
    /// </summary>
    public ClientTests()
    {
        Directory.CreateDirectory(mFolder);
        // Files written to the current directory, such as SearchHistory.xml, land in the temp
        // folder.
        Environment.CurrentDirectory = mFolder;
        AOCrafter.Core.DatabaseManager.DataPath = mFolder;
        AOCrafter.Core.DatabaseManager.Open();
        // Each Saved call uses ids counting up from the one given, one per QL: the shard and
        // bracer items take ids 3 to 10, two each.
        ProcItem tool = Saved(1, "Etching Tool", 100), hands = Saved(2, "Steady Hands", 1);
        ProcItem raw = Saved(3, "Raw Shard", 1, 200), etched = Saved(5, "Etched Shard", 1, 200);
        ProcItem plain = Saved(7, "Plain Bracer", 1, 200), bracer = Saved(9, "Set Bracer", 1, 200);
        // The tool process is saved before the hands process, which makes the tool the first
        // alternative for etching the shard.
        Saved(New(tool, raw, etched, ProcessFlags.None, SkillName.Chemistry, 3.5m));
        Process make = New(etched, plain, bracer, ProcessFlags.None, SkillName.Mechanical_Engineering, 5m);
        Saved(New(hands, raw, etched, ProcessFlags.None, SkillName.Chemistry, 4.5m));
        mBracer = Saved(make);
        // The LinkProcess flag makes this the process the Plain Bracer links to.
        Saved(New(tool, raw, plain, ProcessFlags.LinkProcess, SkillName.Weapon_Smithing, 2m));
        // MySkills is static, so skills added by one test would carry over into the next without
        // this.
        Program.MySkills.Clear();
        Program.Settings.Load();
    }

    public void Dispose()
    {
        mForm.Dispose();
        AOCrafter.Core.DatabaseManager.Close();
        // The current directory is moved away from the temp folder before that folder is deleted.
        Environment.CurrentDirectory = mDirectory;
        Directory.Delete(mFolder, true);
    }

    private static ProcItem Saved(int id, string name, params int[] qls)
    {
        ProcItem item = new ProcItem();
        foreach (int ql in qls) {
            new Item { Id = id, Name = name, QL = ql }.Save(Zenvodor.Data.AO.DatabaseManager.ItemsDatabase, false);
            // The id is passed by value and counts up only inside this loop.
            item.Items.Add(Item.Load(id++));
        }
        item.Save();
        return item;
    }

    private static Process New(ProcItem source, ProcItem target, ProcItem result, ProcessFlags flags, SkillName skill, decimal value)
    {
        Process process = new Process { Source = source, Target = target, Result = result, Flags = flags };
        process.Skills.Add(new Skill { Key = skill, Value = value });
        process.Save();
        return process;
    }

    private static Tradeskill Saved(Process process)
    {
        // Every tradeskill gets the same group, so the group box in MainForm lists them all under
        // "Armor".
        Tradeskill tradeskill = new Tradeskill(new ProcessList { process }) { GroupName = "Armor" };
        tradeskill.Save();
        return tradeskill;
    }

    private T Show<T>(T control) where T : Control
    {
        mForm.Controls.Add(control);
        // All the controls a test shows share one form, which Dispose disposes.
        mForm.Show();
        Application.DoEvents();
        return control;
    }

    private T Get<T>(string name, Control root = null) where T : Control
    {
        // Searches mForm unless another root is given, for controls that live in their own window.
        return (T)(root ?? mForm).Controls.Find(name, true).Single();
    }

    private string[] Rows(string list, Control root = null)
    {
        // Joins each row's subitem texts with "|", so a whole row can be compared as one string.
        return Get<ListView>(list, root).Items.Cast<ListViewItem>()
            .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
    }

    [Fact]
    public void TradeskillBoxShowsStepsSummaryAndLinkedAndRecalculatesOnQLChange()
    {
        TradeskillBox box = Show(new TradeskillBox());
        int changed = 0;
        box.QLChanged += delegate { changed++; };
        box.SetTradeskill(mBracer, 100, false);

        // At QL 100 the shard steps run at QL 80, so Chemistry is 3.5 x 80 = 280 and Mechanical
        // Engineering is 5 x 100 = 500.
        Assert.Equal(new[] {
            "1|Etching Tool (QL 100)|Raw Shard (QL 80)|Etched Shard (QL 80)|Chemistry 280|1",
            "2|Etched Shard (QL 80)|Plain Bracer (QL 100)|Set Bracer (QL 100)|Mechanical Engineering 500|1" }, Rows("stepsList"));
        // The summary lists each needed item once, then each skill with the value it needs.
        Assert.Equal(new[] { "Etching Tool|1|QL 100", "Raw Shard|1|QL 80", "Plain Bracer|1|QL 100",
            "Chemistry||280", "Mechanical Engineering||500" }, Rows("summaryList"));
        Assert.Equal("Plain Bracer (QL 100)", Get<ListBox>("linkedList").Items.Cast<object>().Single().ToString());
        // SetTradeskill does not raise QLChanged; changing qlBox raises it once.
        Assert.Equal(0, changed);

        Get<NumericUpDown>("qlBox").Value = 150;
        Assert.Equal(1, changed);
        Assert.Equal(150, box.QL);
        // At QL 150 the shard is at QL 120 (80% as at QL 100), and Mechanical Engineering needs 5
        // x 150 = 750.
        Assert.Equal("2|Etched Shard (QL 120)|Plain Bracer (QL 150)|Set Bracer (QL 150)|Mechanical Engineering 750|1", Rows("stepsList")[1]);
    }

    [Fact]
    public void MainFormCalculatesWhatTheSelectionBoxPicksAndKeepsItsQLInStep()
    {
        using (MainForm main = new MainForm()) {
            main.Show();
            Application.DoEvents();
            SelectionBox selection = Get<SelectionBox>("selectionBox", main);
            ComboBox group = Get<ComboBox>("groupBox", selection), tradeskills = Get<ComboBox>("tradeskillBox", selection);
            group.SelectedIndex = group.FindStringExact("Armor");
            // The tradeskill is found by the text it shows in the box.
            tradeskills.SelectedIndex = tradeskills.FindStringExact(mBracer.ToString());
            Get<NumericUpDown>("qlBox", selection).Value = 150;
            Get<Button>("calcButton", selection).PerformClick();

            TradeskillBox box = main.Controls.OfType<TradeskillBox>().Single();
            Assert.Equal("2|Etched Shard (QL 120)|Plain Bracer (QL 150)|Set Bracer (QL 150)|Mechanical Engineering 750|1", Rows("stepsList", box)[1]);
            Get<NumericUpDown>("qlBox", box).Value = 90;
            // Changing the QL in the result box changes the selection box's QL too.
            Assert.Equal(90, selection.QL);
        }
    }

    [Fact]
    public void PickedAlternativeRecalculatesTheStepWithIt()
    {
        Show(new TradeskillBox()).SetTradeskill(mBracer, 100, false);
        ListView steps = Get<ListView>("stepsList");
        steps.Items[0].Selected = true;
        // With the first step selected, sourceButton opens a menu of alternative sources.
        Get<Button>("sourceButton").PerformClick();
        ContextMenuStrip menu = ShownMenu();
        menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Steady Hands").PerformClick();
        menu.Close();
        // With Steady Hands the step needs 4.5 x 80 = 360 Chemistry.
        Assert.Equal("1|Steady Hands (QL 1)|Raw Shard (QL 80)|Etched Shard (QL 80)|Chemistry 360|1", Rows("stepsList")[0]);
    }

    /// <summary>
    /// The context menu on screen; Mono keeps every ToolStrip in ToolStripManager.toolstrips.
    /// </summary>
    private static ContextMenuStrip ShownMenu()
    {
        // The list holds weak references: a collected strip has a null Target, which OfType drops,
        // and Single needs exactly one menu to be visible.
        var strips = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return strips.Select(r => r.Target).OfType<ContextMenuStrip>().Single(m => m.Visible);
    }

    [Fact]
    public void LinkedTradeskillOpensInOneWindowThatIsReused()
    {
        Show(new TradeskillBox()).SetTradeskill(mBracer, 100, false);
        ListBox linked = Get<ListBox>("linkedList");
        linked.SelectedIndex = 0;
        // OnDoubleClick is protected, so it is called through reflection to raise the DoubleClick
        // event as a user would.
        MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
        doubleClick.Invoke(linked, new object[] { EventArgs.Empty });
        LinkedProcessForm form = Application.OpenForms.OfType<LinkedProcessForm>().Single();
        Assert.Equal("Tradeskill: Plain Bracer", form.Text);
        // The linked tradeskill is worked out at the bracer's QL 100: Weapon Smithing is 2 x 100 =
        // 200.
        Assert.Equal("1|Etching Tool (QL 100)|Raw Shard (QL 100)|Plain Bracer (QL 100)|Weapon Smithing 200|1",
            Rows("stepsList", form).Single());

        form.Close();
        // Closing hides the window; the next double-click shows the same instance again, and no
        // second one is made.
        Assert.False(form.Visible);
        doubleClick.Invoke(linked, new object[] { EventArgs.Empty });
        Assert.True(form.Visible);
        Assert.Same(form, Application.OpenForms.OfType<LinkedProcessForm>().Single());
        form.Close();
    }

    [Fact]
    public void MaxFindsTheHighestQLTheSkillsAllow()
    {
        Program.MySkills.Add(new Skill { Key = SkillName.Mechanical_Engineering, Value = 600 });
        Program.MySkills.Add(new Skill { Key = SkillName.Chemistry, Value = 1000 });
        Program.MySkills.Add(new Skill { Key = SkillName.Weapon_Smithing, Value = 1000 });
        TradeskillBox box = Show(new TradeskillBox());
        // With true the QL is raised as far as the skills allow, starting from 1: Mechanical
        // Engineering 600 at 5 a QL gives 120, and the shard at QL 96 needs only 3.5 x 96 = 336 of
        // the 1000 Chemistry.
        box.SetTradeskill(mBracer, 1, true);
        Assert.Equal(120, box.QL);
    }

    [Fact]
    public void SearchBoxListsTradeskillsOfMatchingItemsAndIgnoresAnEmptySearch()
    {
        TradeskillSearchBox search = Show(new TradeskillSearchBox());
        Tradeskill picked = null;
        search.SelectionChanged += delegate { picked = search.SelectedTradeskill; };
        // The search ignores case: "set bracer" finds the Set Bracer tradeskill.
        Get<TextBox>("searchText").Text = "set bracer";
        Get<Button>("searchButton").PerformClick();
        ListBox results = Get<ListBox>("resultList");
        Assert.Equal(mBracer, results.Items.Cast<Tradeskill>().Single());
        // The search is written to the history file in the current directory, which is the temp
        // folder.
        Assert.Contains("set bracer", File.ReadAllText("SearchHistory.xml"));

        Get<TextBox>("searchText").Text = " ";
        Get<Button>("searchButton").PerformClick();
        // A blank search keeps the earlier results and does not raise SelectionChanged.
        Assert.Equal(1, results.Items.Count);
        Assert.Null(picked);
        results.SelectedIndex = 0;
        Assert.Equal(mBracer, picked);
    }

    [Fact]
    public void SkillsSetInSettingsAreSavedAndLoadedAgain()
    {
        string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        // Points the config folder at the temp folder; the finally block puts the old value back
        // even when an assert fails.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mFolder);
        try {
            using (SettingsForm form = new SettingsForm()) {
                form.Show();
                ComboBox skill = (ComboBox)form.Controls.Find("skillBox", true).Single();
                NumericUpDown value = (NumericUpDown)form.Controls.Find("valueBox", true).Single();
                Button set = (Button)form.Controls.Find("setButton", true).Single();
                // The box lists the skills in enum order, so the enum number is the index.
                skill.SelectedIndex = (int)SkillName.Chemistry;
                value.Value = 300;
                set.PerformClick();
                value.Value = 450;
                // Setting Chemistry a second time replaces its value: one entry, at 450.
                set.PerformClick();
                skill.SelectedIndex = (int)SkillName.Psychology;
                // Psychology takes the 450 still in the value box.
                set.PerformClick();
            }
            Assert.Equal(new[] { "Chemistry=450", "Psychology=450" }, Program.MySkills.Select(s => s + "=" + s.Value).ToArray());

            // Program.MySkills keeps the folder it was made with, so a new one saves here
            MySkills saved = new MySkills();
            foreach (Skill s in Program.MySkills)
                saved.Add(s);
            saved.Save();
            MySkills loaded = new MySkills();
            loaded.Load();
            Assert.Equal(new[] { "Chemistry=450", "Psychology=450" }, loaded.Select(s => s + "=" + s.Value).ToArray());
        }
        finally {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        }
    }

    [Fact]
    public void SummaryListAddsCountsAndKeepsTheHighestValue()
    {
        SummaryList<string> list = new SummaryList<string>();
        list.Add("x", 50, 2);
        list.Add("y", 10, 1);
        // A second "x" adds its count (2 + 3 = 5) and keeps the higher value, 50 and not 30.
        list.Add("x", 30, 3);
        Assert.Equal(2, list.Count);
        Assert.Equal(5, list["x"].Count);
        Assert.Equal(50, list["x"].Value);
    }
}
