using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using AOCrafter.Core;
using AO = Zenvodor.Data.AO;

// The process database and the caches are static, so these tests run alone.
[CollectionDefinition("Core", DisableParallelization = true)]
public class CoreCollection { }

/// <summary>
/// A full items build from stubs/game and, in the process database of a temporary folder, the
/// sample tradeskills made through the Core API. All is saved and dropped from the caches, so the
/// tests read it back from the database.
/// </summary>
public class CoreDatabase : IDisposable
{
    public readonly string Game;
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
    public readonly int[] FullCounts;                   // items, nanos, icons after UpdateItems(all)
    public readonly int Etched, Bracer, Link, Main, Shard2, Alt, Spare;

    public CoreDatabase()
    {
        Game = ExtractedDatabase.FindGame();
        Directory.CreateDirectory(Folder);
        DatabaseManager.DataPath = Folder;
        DatabaseManager.Open();
        DatabaseManager.UpdateItems(Game, 1, true);
        FullCounts = new[] { Ids("items").Length, Ids("nanos").Length, Ids("icons").Length };

        ProcItem tool = Items(290001), raw = Items(290010, 290011), etched = Items(290020, 290021),
            plain = Items(290030, 290031), set = Items(290040, 290041), raw2 = Items(290012, 290013),
            etched2 = Items(290022, 290023), spare = Items(290001);
        Process link = Step(tool, raw, etched, ProcessFlags.LinkProcess, 0.8m, SkillName.Chemistry, 3m);
        Process main = Step(etched, plain, set, ProcessFlags.SourceIsPrimary, 0.5m, SkillName.Mechanical_Engineering, 4m);
        Process shard2 = Step(tool, raw2, etched2, ProcessFlags.None, 0.8m, SkillName.Chemistry, 3m);
        Process alt = Step(etched2, plain, set, ProcessFlags.None, 0.8m, SkillName.Mechanical_Engineering, 4m);
        main.Note = "Hold the shard steady";
        main.Save();

        Tradeskill[] all = {
            new Tradeskill(new ProcessList { link, shard2 }) { GroupName = "Lumenite" },
            new Tradeskill(new ProcessList { main }) { GroupName = "Lumenite", Expansion = Expansions.Shadowlands },
            new Tradeskill { Name = "Unfinished", GroupName = "Other" } };
        foreach (Tradeskill ts in all)
            ts.Save();

        Etched = all[0].Id; Bracer = all[1].Id;
        Link = link.Id; Main = main.Id; Shard2 = shard2.Id; Alt = alt.Id; Spare = spare.Id;
        foreach (Tradeskill ts in all)
            ts.Dispose();   // with its processes and their items
        alt.Dispose();
        spare.Dispose();
    }

    private static ProcItem Items(params int[] ids)
    {
        ProcItem item = new ProcItem();
        foreach (int id in ids)
            item.Items.Add(AO.Item.Load(id));
        item.Save();
        return item;
    }

    private static Process Step(ProcItem source, ProcItem target, ProcItem result, ProcessFlags flags, decimal multiplier, SkillName skill, decimal value)
    {
        Process process = new Process { Source = source, Target = target, Result = result, Multiplier = multiplier };
        process.Flags |= flags;
        process.Skills.Add(new Skill { Key = skill, Value = value });
        process.Save();
        return process;
    }

    public int[] Ids(string table)
    {
        return AO.DatabaseManager.ItemsDatabase.Query("SELECT _id FROM '{0}' ORDER BY _id", table)
            .Select(row => Convert.ToInt32(row["_id"])).ToArray();
    }

    public void Dispose()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            form.Close();
        DatabaseManager.Close();
        Directory.Delete(Folder, true);
    }
}

[Collection("Core")]
public class CoreTests : IClassFixture<CoreDatabase>
{
    private readonly CoreDatabase mDb;

    public CoreTests(CoreDatabase db)
    {
        mDb = db;
    }

    private static SkillsList Skills(params object[] pairs)
    {
        SkillsList list = new SkillsList();
        for (int i = 0; i < pairs.Length; i += 2)
            list.Add(new Skill { Key = (SkillName)pairs[i], Value = Convert.ToDecimal(pairs[i + 1]) });
        return list;
    }

    private static int[] Ids(System.Collections.Generic.IEnumerable<Tradeskill> list)
    {
        return list.Select(t => t.Id).OrderBy(id => id).ToArray();
    }

    [Fact]
    public void UpdateItemsTakesTheNamedItemsWhatTheirRecordsReachAndTheirIcons()
    {
        string db = Path.Combine(mDb.Game, "cd_image", "data", "db");
        Assert.Equal(new[] { AO.ResourceType.Item, AO.ResourceType.Nano, AO.ResourceType.Icon }.Select(type => Directory.GetFiles(Path.Combine(db, type.ToString())).Length), mDb.FullCounts);

        DatabaseManager.UpdateItems(mDb.Game, 1, false);
        int[] named = { 290001, 290010, 290011, 290012, 290013, 290020, 290021, 290022, 290023, 290030, 290031, 290040, 290041 };
        Assert.Equal(named.Concat(new[] { 290050 }), mDb.Ids("items"));   // 290050 only through the bracer's HasWornItem
        Assert.Equal(new[] { 290500 }, mDb.Ids("nanos"));                 // only through the bracer's Cast_Nano
        Assert.Equal(new[] { 290901, 290902, 290903, 290904, 290905, 290906, 290908 }, mDb.Ids("icons"));
        Assert.Equal("partial", AO.DatabaseManager.ItemsDatabase.GetValue("type", AO.DatabaseManager.FullPath));

        // A record that fails to parse ends the update: its temporary database is dropped, and
        // the next update can write one again.
        string broken = Path.Combine(mDb.Folder, "broken");
        foreach (string file in Directory.GetFiles(mDb.Game, "*", SearchOption.AllDirectories))
        {
            string copy = broken + file.Substring(mDb.Game.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        File.WriteAllText(Path.Combine(broken, "cd_image", "data", "db", AO.ResourceType.Item.ToString(), "290099"), "ql high\n");
        Assert.Throws<FormatException>(() => DatabaseManager.UpdateItems(broken, 1, true));
        Assert.False(File.Exists(Path.Combine(mDb.Folder, "tempdb.db3")));
        DatabaseManager.UpdateItems(mDb.Game, 1, true);
        Assert.Equal(mDb.FullCounts[0], mDb.Ids("items").Length);
    }

    [Fact]
    public void AnItemsDatabaseOlderThanTheProcessDatabaseOrMissingIsOutdated()
    {
        string message;
        string process = Path.Combine(mDb.Folder, "AOCrafter.db3");
        DateTime items = File.GetLastWriteTimeUtc(AO.DatabaseManager.FullPath);

        File.SetLastWriteTimeUtc(process, items.AddMinutes(-1));
        Assert.False(DatabaseManager.IsDbOutdated(out message));
        Assert.Equal(string.Empty, message);

        File.SetLastWriteTimeUtc(process, items.AddMinutes(1));
        Assert.True(DatabaseManager.IsDbOutdated(out message));
        Assert.Contains("out of date", message);

        AO.DatabaseManager.DataPath = Path.Combine(mDb.Folder, "none");
        try
        {
            Assert.True(DatabaseManager.IsDbOutdated(out message));
            Assert.Contains("missing", message);
        }
        finally
        {
            AO.DatabaseManager.DataPath = mDb.Folder;
        }
    }

    [Fact]
    public void ATradeskillOfSeveralStepsComesBackAsSaved()
    {
        Tradeskill.Load(mDb.Bracer).Dispose();   // drop what other tests cached
        Tradeskill.Load(mDb.Etched).Dispose();
        DatabaseManager.Close();
        DatabaseManager.Open();                  // SQLInit runs again on the existing file

        Tradeskill bracer = Tradeskill.Load(mDb.Bracer);
        Assert.Equal(new object[] { "Lumenite-Set Bracer", "Lumenite", Expansions.Shadowlands, TradeskillFlags.None },
            new object[] { bracer.Name, bracer.GroupName, bracer.Expansion, bracer.Flags });
        Process main = bracer.Processes.Single();
        Assert.Equal(ProcessFlags.ConsumeTarget | ProcessFlags.SourceIsPrimary, main.Flags);
        Assert.Equal(0.5m, main.Multiplier);
        Assert.Equal("Hold the shard steady", main.Note);
        Assert.Equal(4m, main.Skills[SkillName.Mechanical_Engineering].Value);
        Assert.Equal(new[] { 290020, 290021 }, main.Source.Items.Select(i => i.Id));
        Assert.Equal(new[] { 1, 200 }, new[] { main.LowQL, main.HighQL });

        Tradeskill etched = Tradeskill.Load(mDb.Etched);
        Assert.Equal("Etched Lumenite Shard", etched.Name);
        Assert.Equal(new[] { mDb.Link, mDb.Shard2 }, etched.Processes.Select(p => p.Id));
        Assert.Equal(ProcessFlags.ConsumeTarget | ProcessFlags.LinkProcess, etched.Processes[0].Flags);
        Assert.True(etched.Processes[0].Source.StaticQL);
    }

    [Fact]
    public void CalculateGivesTheFinalQLsOfEachStepAndTheSkillValues()
    {
        Tradeskill etched = Tradeskill.Load(mDb.Etched);
        etched.Calculate(250);
        Process low = etched.Processes[0], high = etched.Processes[1];
        // The first range ends at 200, so its target and result stop there; the tool is QL 100 only.
        Assert.Equal(new[] { 100, 200, 200 }, new[] { low.FinalSource.QL, low.FinalTarget.QL, low.FinalResult.QL });
        Assert.Equal(600, low.Skills[SkillName.Chemistry].FinalValue);
        Assert.Equal(new[] { 100, 250, 250 }, new[] { high.FinalSource.QL, high.FinalTarget.QL, high.FinalResult.QL });

        Tradeskill bracer = Tradeskill.Load(mDb.Bracer);
        bracer.Calculate(150);
        Process main = bracer.Processes[0];
        // The source is primary: the plain bracer is needed at 0.5 x 150 only.
        Assert.Equal(new[] { 150, 75, 150 }, new[] { main.FinalSource.QL, main.FinalTarget.QL, main.FinalResult.QL });
        Assert.Equal(600, main.Skills[SkillName.Mechanical_Engineering].FinalValue);

        // Both ways to the bracer etch the 201+ shard in a step they share. The selected one takes
        // the shard at the QL itself; the other, calculated after it, stops at 200 with its plain
        // bracer. The shared step keeps the values of the selected path.
        Process alt = Process.Load(mDb.Alt);
        Process direct = new Process { Source = Process.Load(mDb.Shard2).Source, Target = alt.Source, Result = alt.Result };
        Tradeskill both = new Tradeskill(new ProcessList { direct, alt });
        both.Calculate(250);
        Process shared = both.Nodes.EnumProcesses().First().Process;
        Assert.Equal(new[] { mDb.Shard2, 250, 750 }, new[] { shared.Id, shared.FinalResult.QL, shared.Skills[SkillName.Chemistry].FinalValue });
    }

    [Fact]
    public void CalculateFromSkillsFindsTheHighestQLTheSkillsAllow()
    {
        Tradeskill bracer = Tradeskill.Load(mDb.Bracer);
        Process main = bracer.Processes[0];

        // 4 x QL Mechanical Engineering allows 150; the linked shard step's 3 x QL Chemistry 149.
        Assert.True(bracer.Calculate(Skills(SkillName.Mechanical_Engineering, 600, SkillName.Chemistry, 447)));
        Assert.Equal(new[] { 149, 75, 149 }, new[] { main.FinalSource.QL, main.FinalTarget.QL, main.FinalResult.QL });
        Assert.Equal(596, main.Skills[SkillName.Mechanical_Engineering].FinalValue);

        Assert.False(bracer.Calculate(Skills(SkillName.Mechanical_Engineering, 3, SkillName.Chemistry, 1000)));
        Assert.False(bracer.Calculate(Skills(SkillName.Mechanical_Engineering, 600)));   // Chemistry not set

        // The alternative's shard is made at 0.8 x QL: 3 x 0.8 x 166 Chemistry is within 400.
        Process alt = Process.Load(mDb.Alt);
        Assert.True(new Tradeskill(new ProcessList { alt }).Calculate(Skills(SkillName.Mechanical_Engineering, 800, SkillName.Chemistry, 400)));
        Assert.Equal(166, alt.FinalResult.QL);

        // The highest need of a skill is taken from the steps, but their own values stay.
        Process low = new Process(Process.Load(mDb.Link));
        low.Skills[SkillName.Chemistry].Value = 0.2m;
        Assert.True(new Tradeskill(new ProcessList { low, Process.Load(mDb.Link) }).Calculate(Skills(SkillName.Chemistry, 1000)));
        Assert.Equal(0.2m, low.Skills[SkillName.Chemistry].Value);
    }

    [Fact]
    public void TradeskillsAreFoundByWordsProcessLinkedItemAndGroup()
    {
        Tradeskill etched = Tradeskill.Load(mDb.Etched), bracer = Tradeskill.Load(mDb.Bracer);

        // Only the shard steps use raw shards; the search follows on to the bracer made from them.
        Assert.Equal(new[] { etched.Id, bracer.Id }, Ids(Tradeskill.Search(new[] { "Raw", "Shard" })));
        Assert.Equal(new[] { bracer.Id }, Ids(Tradeskill.Search(etched.Processes[0])));

        // The link process makes the etched shard: its tradeskill is offered, unless excluded.
        ProcItem shard = bracer.Processes[0].Source;
        Assert.Equal(new[] { etched.Id }, Ids(Tradeskill.Search(shard, bracer)));
        Assert.Empty(Tradeskill.Search(shard, etched));

        Assert.Equal(new[] { "Etched Lumenite Shard", "Lumenite-Set Bracer" }, Tradeskill.FromGroup("Lumenite").Select(t => t.Name));
        Assert.Contains("Lumenite", Tradeskill.GroupNames.Cast<string>());
        Assert.Contains("Other", Tradeskill.GroupNames.Cast<string>());

        // What a search (etched through both of its processes), the group or GetAll reads again
        // is the instance already loaded.
        Assert.Same(etched, Tradeskill.Search(new[] { "Raw", "Shard" }).Single(t => t.Id == etched.Id));
        Assert.Same(bracer, Tradeskill.FromGroup("Lumenite").Single(t => t.Id == bracer.Id));
        Assert.Same(etched, Tradeskill.GetAll().Single(t => t.Id == etched.Id));
        Assert.Same(etched, Tradeskill.Load(mDb.Etched));

        // Equal tradeskills hash alike, so a renamed one is still found in a set.
        Tradeskill draft = new Tradeskill { Name = "Draft" };
        var drafts = new System.Collections.Generic.HashSet<Tradeskill> { draft };
        draft.Name = "Renamed draft";
        Assert.Contains(draft, drafts);
    }

    [Fact]
    public void DisposingACopiedNodeLeavesTheProcessItShares()
    {
        Process main = Process.Load(mDb.Main);
        ProcessNode original = ProcessNodeCollection.Create(new ProcessList { main }, true)[0];
        new ProcessNode(null, original).Dispose();
        Assert.Same(main, Process.Load(mDb.Main));
    }

    [Fact]
    public void ProcessesAndItemsAreFoundByWordsAndTheUnusedOnesCounted()
    {
        Assert.Equal(new[] { mDb.Link, mDb.Shard2 }, Process.Search(new[] { "Raw" }).Select(p => p.Id).OrderBy(id => id));
        Assert.Equal(2, ProcItem.Search(new[] { "Raw" }).Count);
        Assert.Equal(8, ProcItem.GetAll().Count);

        // The alternative step is in no tradeskill and nothing builds on its result.
        Assert.Equal(new[] { mDb.Alt }, Process.FindUnused().Select(p => p.Id));
        Assert.Equal(new[] { mDb.Spare }, ProcItem.FindUnused().Select(i => i.Id));

        Assert.Equal(new[] { "Tradeskills 3", "-- empty -- 1", "Processes 4", "-- unused -- 1", "Items 8", "-- unused -- 1" },
            DatabaseManager.Statistics().Select(s => s.Name + " " + s.Count));
    }

    [Fact]
    public void AnotherProcessForTheSameResultIsOfferedWithAMenuItem()
    {
        Process main = Process.Load(mDb.Main), alt = Process.Load(mDb.Alt);
        ProcessNodeCollection nodes = ProcessNodeCollection.Create(new ProcessList { main, alt }, false);

        ProcessOptionManager options = new ProcessOptionManager();
        options.ParseOptions(nodes, main);
        ProcessOption option = options.Sources.Single();   // the two differ in their source only
        Assert.Equal(alt.Source, option.Item);
        Assert.Equal(1, option.Index);
        Assert.Empty(options.Targets);
        Assert.Empty(options.Results);

        using (ContextMenuStrip menu = options.Sources.CreateMenu(250))
        {
            ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single();
            Assert.Equal("Etched Lumenite Shard", item.Text);
            Assert.Same(option, item.Tag);
            Assert.NotNull(item.Image);
        }
    }
}
