/*
 * Tests that drive the admin MainForm through its named controls against a database made fresh for
 * each test. The constructor points DatabaseManager.DataPath at a new temp folder, opens the
 * database and saves three game items; Dispose closes it and deletes the folder. Each test shows
 * the form, clicks buttons as the user would, then checks both the form's lists and what GetAll
 * reads back from the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AOCrafter.Admin;
using AOCrafter.Core;
using Xunit;
using Zenvodor.Data.AO;

// The databases are static, so these tests run alone, after the parallel ones.
[CollectionDefinition("Admin", DisableParallelization = true)]
public class AdminCollection { }

[Collection("Admin")]
public class AdminTests : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens; xUnit makes a new instance for each
    /// test, so each test gets its own folder.
    /// </summary>
    private readonly string mFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "admin-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Stays null until ShowForm, so Dispose disposes it only when it was made.
    /// </summary>
    private MainForm mForm;

    public AdminTests()
    {
        Directory.CreateDirectory(mFolder);
        // DataPath has to be set before Open, so the database is made inside the temp folder.
        AOCrafter.Core.DatabaseManager.DataPath = mFolder;
        AOCrafter.Core.DatabaseManager.Open();
        // Two game items of one name at QL 1 and 200, and one other.
        AddGameItem(1001, "Test Gem", 1);
        // Both gems share one name, so a search for "gem" finds exactly these two, and an item
        // made of them spans QL 1 to 200.
        AddGameItem(1002, "Test Gem", 200);
        AddGameItem(1003, "Test Ring", 100);
        // The settings are static and shared, so each test loads them here before changing the
        // ones it depends on.
        Program.Settings.Load();
    }

    public void Dispose()
    {
        if (mForm != null)
            mForm.Dispose();
        // The database is closed before its folder is deleted recursively with everything in it.
        AOCrafter.Core.DatabaseManager.Close();
        Directory.Delete(mFolder, true);
    }

    private static void AddGameItem(int id, string name, int ql)
    {
        // Saves into the game item database, not into the saved item tables, so these are the
        // items the search button can find.
        new Item { Id = id, Name = name, QL = ql }.Save(Zenvodor.Data.AO.DatabaseManager.ItemsDatabase, false);
    }

    private static ProcItem SavedItem(params int[] ids)
    {
        ProcItem item = new ProcItem();
        foreach (int id in ids)
            item.Items.Add(Item.Load(id));
        // Saving gives the item its id and makes it visible to ProcItem.GetAll.
        item.Save();
        return item;
    }

    private T Get<T>(string name) where T : Control
    {
        // Find with true searches every nested control, and Single throws when the name is missing
        // or found twice.
        return (T)mForm.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Clicks a button the way the user does: its tab is brought to the front first.
    /// </summary>
    private void Click(string name)
    {
        Button button = Get<Button>(name);
        // PerformClick does nothing for a button that cannot be selected, and a button on a hidden
        // tab page cannot be, so its tab is shown first.
        if (button.Parent is TabPage)
            Get<TabControl>("tabControl").SelectedTab = (TabPage)button.Parent;
        button.PerformClick();
    }

    private void ShowForm()
    {
        mForm = new MainForm();
        mForm.Show();
        // Handles the messages queued by showing the form before the test works with its controls.
        Application.DoEvents();
    }

    [Fact]
    public void MakeItemSavesSelectedGameItemsAndDropsItWhenSet()
    {
        // With this on, an item made from the search results also goes into the drop box.
        Program.Settings.AddNewItemsToDropBox = true;
        ShowForm();
        Get<TextBox>("searchBox").Text = "gem";
        Click("searchButton");
        ListBox found = Get<ListBox>("gameItemList");
        // The search matches regardless of case: "gem" finds both Test Gems but not the ring.
        Assert.Equal(2, found.Items.Count);
        found.SetSelected(0, true);
        found.SetSelected(1, true);
        Click("makeItemButton");

        ProcItem made = (ProcItem)Get<ListBox>("dropBoxList").Items.Cast<object>().Single();
        Assert.True(made.Id > 0);
        // The made item spans the QLs of its game items: 1 from item 1001 and 200 from item 1002.
        Assert.Equal(1, made.LowQL);
        Assert.Equal(200, made.HighQL);
        Assert.Equal(2, ProcItem.GetAll().Single().Items.Count);

        // With the setting off, the second item, made from the first gem only, is saved but stays
        // out of the drop box.
        Program.Settings.AddNewItemsToDropBox = false;
        found.SetSelected(1, false);
        Click("makeItemButton");
        Assert.Single(Get<ListBox>("dropBoxList").Items);
        Assert.Equal(2, Get<ListBox>("savedItemList").Items.Count);

        // Delete takes the selected saved items out of both lists and the database.
        Get<ListBox>("savedItemList").SetSelected(0, true);
        // Index 0 of the saved list is the first made item, the one in the drop box.
        Click("deleteItemButton");
        Assert.Empty(Get<ListBox>("dropBoxList").Items);
        ProcItem left = (ProcItem)Get<ListBox>("savedItemList").Items.Cast<object>().Single();
        Assert.NotEqual(made.Id, left.Id);
        Assert.Equal(left.Id, ProcItem.GetAll().Single().Id);
    }

    [Fact]
    public void ProcessIsMadeFromTheDropBoxSwappedSavedAndDeleted()
    {
        // ring and result are separate saved items even though both are built from game item 1003.
        ProcItem gem = SavedItem(1001, 1002), ring = SavedItem(1003), result = SavedItem(1003);
        ShowForm();
        // The saved items are put straight into the list, so no search is needed.
        Get<ListBox>("savedItemList").Items.AddRange(new object[] { gem, ring, result });
        for (int i = 0; i < 3; i++)
            Get<ListBox>("savedItemList").SetSelected(i, true);
        // All three move into the drop box in the order gem, ring, result.
        Click("toDropBoxButton");
        ListBox dropBox = Get<ListBox>("dropBoxList");

        Click("newProcessButton");
        Process process = (Process)Get<ListBox>("processList").SelectedItem;
        string[] buttons = { "sourceButton", "targetButton", "resultButton" };
        // Drop box index 0, 1 and 2 become source, target and result, so the process starts as
        // gem, ring, result.
        for (int i = 0; i < 3; i++) {
            dropBox.SelectedIndex = i;
            Click(buttons[i]);
        }
        process.Multiplier = 0.5m;
        // Filling the slots above leaves undo off; only the swap enables it.
        Assert.False(Get<Button>("undoButton").Enabled);
        Click("swapButton");
        Assert.True(Get<Button>("undoButton").Enabled);
        Assert.False(Get<Button>("redoButton").Enabled);
        Click("undoButton");
        // Undo puts source and target back as they were before the swap.
        Assert.Same(gem, process.Source);
        Assert.Same(ring, process.Target);
        Assert.False(Get<Button>("undoButton").Enabled);
        Assert.True(Get<Button>("redoButton").Enabled);
        // Redo swaps them again, so ring is the source once more and nothing is left to redo.
        Click("redoButton");
        Assert.Same(ring, process.Source);
        Assert.False(Get<Button>("redoButton").Enabled);
        Click("saveProcessButton");

        // The stored process keeps the swapped order and the 0.5 multiplier.
        Process stored = Process.GetAll().Single();
        Assert.Equal(ring.Id, stored.Source.Id);
        Assert.Equal(gem.Id, stored.Target.Id);
        Assert.Equal(result.Id, stored.Result.Id);
        Assert.Equal(0.5m, stored.Multiplier);

        Click("deleteProcessButton");
        Assert.Empty(Process.GetAll());
        Assert.Empty(Get<ListBox>("processList").Items);
    }

    [Fact]
    public void TradeskillIsSavedWithItsProcessesAndDeleted()
    {
        // The process is saved before the form is shown, so it is the first row of processList.
        Process process = new Process { Source = SavedItem(1001), Target = SavedItem(1003), Result = SavedItem(1002) };
        process.Save();
        ShowForm();
        // Selecting it is what lets addProcessButton add it to the new tradeskill.
        Get<ListBox>("processList").SelectedIndex = 0;

        Click("newTradeskillButton");
        Tradeskill tradeskill = (Tradeskill)Get<ListBox>("tradeskillList").SelectedItem;
        tradeskill.Name = "Gem Ring";
        tradeskill.GroupName = "Jewelry";
        tradeskill.Expansion = Expansions.Shadowlands;
        Click("addProcessButton");
        Assert.Single(Get<ListBox>("tradeskillProcessList").Items);
        Click("saveTradeskillButton");

        Assert.Contains("Jewelry", Tradeskill.GroupNames.Cast<string>());
        Tradeskill stored = Tradeskill.FromGroup("Jewelry").Single();
        Assert.Equal("Gem Ring", stored.Name);
        Assert.Equal(Expansions.Shadowlands, stored.Expansion);
        // The saved tradeskill refers to its process by the same id.
        Assert.Equal(process.Id, stored.Processes.Single().Id);

        Click("deleteTradeskillButton");
        Assert.Empty(Tradeskill.GetAll());
        Assert.Empty(Get<ListBox>("tradeskillList").Items);
    }

    [Fact]
    public void StatisticsShowTheCountsAndTheSettingsChangeWithTheBoxes()
    {
        SavedItem(1001);
        // Set before the form is made, because the test expects the timer to be running from the
        // start.
        Program.Settings.StatsAutoRefresh = true;
        Program.Settings.StatsRefreshInterval = 5;
        ShowForm();
        // The timer is a private field of MainForm, so it is read through reflection.
        Timer timer = (Timer)typeof(MainForm).GetField("statisticsTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mForm);
        Assert.True(timer.Enabled);
        // 5 seconds in the settings become 5000 milliseconds on the timer.
        Assert.Equal(5000, timer.Interval);

        ListView rows = Get<ListView>("statisticsList");
        // Each heading row is followed by a row for its empty or unused entries; row 4 is the
        // Items heading and its second column holds the count.
        Assert.Equal(new[] { "Tradeskills", "-- empty --", "Processes", "-- unused --", "Items", "-- unused --" },
            rows.Items.Cast<ListViewItem>().Select(row => row.Text));
        Assert.Equal("1", rows.Items[4].SubItems[1].Text);

        // The second saved item shows only after a refresh: the count goes from 1 to 2.
        SavedItem(1003);
        Click("refreshButton");
        Assert.Equal("2", rows.Items[4].SubItems[1].Text);

        Get<CheckBox>("autoRefreshBox").Checked = false;
        // The boxes update the timer and the settings straight away, so 7 seconds become 7000
        // milliseconds.
        Get<NumericUpDown>("intervalBox").Value = 7;
        Assert.False(timer.Enabled);
        Assert.Equal(7000, timer.Interval);
        Assert.False(Program.Settings.StatsAutoRefresh);
        Assert.Equal(7, Program.Settings.StatsRefreshInterval);
    }
}
