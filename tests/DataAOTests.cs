/*
 * Tests of the items database layer. A shared fixture extracts the sample install once into a
 * temporary data folder, points the static DatabaseManager at it, and closes and deletes it when
 * the class is done. The tests read items, nanos, perks and icons back through the static loaders,
 * and check value equality, interpolation between two item records and the version check against
 * an install. The database and its path are static, so the collection turns off parallel runs, and
 * a test that changes DataPath puts it back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenvodor.Data.AO;

// The items database is static, so these tests run alone, after the parallel ones.
[CollectionDefinition("DataAO", DisableParallelization = true)]
public class DataAOCollection { }

/// <summary>
/// Extracts stubs/game once into a temporary data folder.
/// </summary>
public class ExtractedDatabase : IDisposable
{
    public readonly string Game;
    /// <summary>
    /// A new Guid in the name gives each fixture a data folder of its own.
    /// </summary>
    public readonly string Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dataao-" + Guid.NewGuid().ToString("N"));

    public ExtractedDatabase()
    {
        Game = FindGame();
        Directory.CreateDirectory(Folder);
        // DataPath is set before Open, so the database is opened in the temporary folder and
        // Extract fills that one.
        DatabaseManager.DataPath = Folder;
        DatabaseManager.Open();
        DatabaseManager.ItemsDatabase.Extract(Game, 100, DataType.All);
    }

    /// <summary>
    /// The sample install stubs/game, found upwards from the test assembly's folder.
    /// </summary>
    public static string FindGame()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up the parent folders until one holds stubs/game/version.id. TrimEnd drops a
        // trailing separator first; without it, GetDirectoryName of "a/b/" gives "a/b" again
        // instead of "a".
        while (!File.Exists(System.IO.Path.Combine(dir, "stubs", "game", "version.id")))
            dir = System.IO.Path.GetDirectoryName(dir.TrimEnd(System.IO.Path.DirectorySeparatorChar));
        return System.IO.Path.Combine(dir, "stubs", "game");
    }

    public int Records(int type)
    {
        // Counts the record files of one resource type, in the folder named by the type's number.
        // The tests compare table row counts with this, so each file should become one row.
        return Directory.GetFiles(System.IO.Path.Combine(Game, "cd_image", "data", "db", type.ToString())).Length;
    }

    public void Dispose()
    {
        DatabaseManager.Close();
        Directory.Delete(Folder, true);
    }
}

[Collection("DataAO")]
public class DataAOTests : IClassFixture<ExtractedDatabase>
{
    private readonly ExtractedDatabase mDb;

    public DataAOTests(ExtractedDatabase db)
    {
        mDb = db;
    }

    private static int Count(string table)
    {
        // The table name is formatted into the SQL through {0}, and the result column is read by
        // its literal name "COUNT(*)".
        return Convert.ToInt32(DatabaseManager.ItemsDatabase.QuerySingle("SELECT COUNT(*) FROM '{0}'", table)["COUNT(*)"]);
    }

    [Fact]
    public void ExtractFillsTheDatabaseSwapsItInAndReopensIt()
    {
        Database db = DatabaseManager.ItemsDatabase;
        Assert.True(db.IsLoaded);
        Assert.Equal(DatabaseManager.FullPath, db.FileName);
        // Extract builds into tempdb.db3 and then swaps it in, so afterwards the temporary file is
        // gone and the loaded file is FullPath.
        Assert.False(File.Exists(System.IO.Path.Combine(mDb.Folder, "tempdb.db3")));
        Assert.Equal(mDb.Records(ResourceType.Item), Count("items"));
        Assert.Equal(mDb.Records(ResourceType.Nano), Count("nanos"));
        Assert.Equal(mDb.Records(ResourceType.Perk), Count("perks"));
        Assert.Equal(mDb.Records(ResourceType.Icon), Count("icons"));
        // The stored version is the trimmed text of version.id, and path is the install folder
        // exactly as it was passed to Extract.
        Assert.Equal(File.ReadAllText(System.IO.Path.Combine(mDb.Game, "version.id")).Trim(), db.GetValue("version"));
        Assert.Equal(mDb.Game, db.GetValue("path"));

        // Requirements, events and their requirements come back in their order.
        Item bracer = Item.Load(290040);
        // The wear requirements keep their stored order, so the last entry is the And operator
        // that joins the ones before it.
        Assert.Equal((int)OperatorKey.And, bracer.Actions[(int)ActionKey.Wear].Last().Operator);
        // Events are indexed first by event and then by target. The second wearer function is the
        // nano cast; its only argument is the nano id, and it has one requirement of its own.
        Function cast = bracer.Events[(int)EventKey.On_Wear][(int)TargetKey.Wearer][1];
        Assert.Equal((int)FunctionKey.Cast_Nano, cast.Key);
        Assert.Equal(new object[] { 290500 }, cast.Arguments);
        Assert.Equal((int)OperatorKey.Eq, cast.Requirements.Single().Operator);
        Assert.Equal(ItemType.Nano, Nano.Load(290500, db).Type);
    }

    [Fact]
    public void ItemsPerksAndIconsAreFoundInTheExtractedDatabase()
    {
        Item shard = Item.Load(290011);
        Assert.Equal("Raw Lumenite Shard", shard.Name);
        Assert.Equal(200, shard.QL);
        // An id with no record loads as null rather than throwing.
        Assert.Null(Item.Load(1));

        // The words must appear in the given order: "Lumenite Shard" matches eight items, while
        // the reversed words match none.
        Assert.Equal(8, Item.Search(new[] { "Lumenite", "Shard" }).Count);
        Assert.Empty(Item.Search(new[] { "Shard", "Lumenite" }));
        // With QL bounds the search yields these four shards, at QLs 200 and 201 in turn.
        Assert.Equal(new[] { 200, 201, 200, 201 }, Item.Search(new[] { "Shard" }, 100, 250).Select(i => i.QL));
        Assert.Equal(new[] { 290902 }, Item.GetFromIcon(290902).Select(i => i.Icon).Distinct());

        // Template is unsigned, hence the u suffix on the expected value.
        Assert.Equal(290060u, Perk.Load(290700).Template);
        Assert.Equal(290700, Perk.Search(new[] { "Steady" }).Single().Id);

        Assert.Equal(mDb.Records(ResourceType.Icon), Icon.Count());
        Assert.Equal(16, Icon.Load(290901).Image.Width);
        // The two arguments pick a page of two icons; here that is the third and fourth ids.
        Assert.Equal(new[] { 290903, 290904 }, Icon.GetList(2, 2).Select(i => i.Id));
    }

    [Fact]
    public void ItemsLoadedSeparatelyWithTheSameDataAreEqual()
    {
        Item first = Item.Search(new[] { "Bracer" }).Single(i => i.Id == 290040);
        Item second = Item.Search(new[] { "Bracer" }).Single(i => i.Id == 290040);
        // Two searches build two separate instances, yet == and GetHashCode go by the data, so the
        // records compare equal.
        Assert.NotSame(first, second);
        Assert.True(first == second);
        Assert.Equal(first.GetHashCode(), second.GetHashCode());
        first.AnimSets.Add(new AnimSoundSet { Key = 1, AnimList = new[] { 7, 8 } });
        second.AnimSets.Add(new AnimSoundSet { Key = 1, AnimList = new[] { 7, 8 } });
        // The AnimList arrays are different instances, so equality compares the contents of the
        // set lists, not their references.
        Assert.True(first.Equals(second));
        Assert.False(first == Item.Load(290041));
    }

    [Fact]
    public void InsertStoresAValueWithBraces()
    {
        Database db = DatabaseManager.ItemsDatabase;
        // The braces come back as written, so the value is not treated as a format pattern.
        db.Insert("localdb", "braces", "/games/{AO}/");
        Assert.Equal("/games/{AO}/", db.GetValue("braces"));
    }

    [Fact]
    public void InterpolateGivesValuesBetweenLowAndHighAndClipsTheQL()
    {
        // Round-tripping the id pair through the byte form must give back the same bytes.
        AOItemList list = AOItemList.FromByteArray(IntArray.ToByteArray(new[] { 290040, 290041 }));
        Assert.Equal(IntArray.ToByteArray(new[] { 290040, 290041 }), list.ToByteArray());

        ItemRef inner = new ItemRef { QL = 100 };
        Assert.True(list.GetItemRef(ref inner));
        ItemInfo info = ItemParser.Interpolate(inner);
        Assert.Equal(100, info.QL);
        // Scales linearly from the low record's 90 to the high record's 18000 over QLs 1 to 200.
        // At QL 100 that is 90 + 17910 × 99 / 199 = 9000 exactly.
        Assert.Equal(90 + (18000 - 90) * 99 / 199, info.Attributes[(AttributeKey)74]);
        // The same scaling from 10 to 150 gives 10 + 140 × 99 / 199 ≈ 79.65, which is shown as 80.
        // The event argument from 3 to 45 gives ≈ 23.89, shown as 24.
        Assert.Equal(80, info.Actions[(int)ActionKey.Wear][0].Value);          // Level 10 → 150
        Assert.Equal(24, (int)info.Events[(int)EventKey.On_Wear][(int)TargetKey.Wearer][0].Arguments[1]);   // 3 → 45
        info.Mmdb = Mmdb.Open(mDb.Game);   // the copied requirements render through the new item
        Assert.Contains("Lumenite-Set Bracer", info.ToHtml());

        ItemRef above = new ItemRef { QL = 250 };
        Assert.True(list.GetItemRef(ref above));
        // A QL above the high record is clipped to it, so 250 becomes 200 and gets the high value
        // unchanged. QL 0 gets the low value 90.
        Assert.Equal(200, above.QL);
        Assert.Equal(18000, ItemParser.Interpolate(above).Attributes[(AttributeKey)74]);
        ItemRef below = new ItemRef { QL = 0 };
        list.GetItemRef(ref below);
        Assert.Equal(90, ItemParser.Interpolate(below).Attributes[(AttributeKey)74]);

        // An empty list has nothing to refer to, so GetItemRef returns false.
        Assert.False(new AOItemList().GetItemRef(ref inner));
    }

    [Fact]
    public void IsDbOutdatedWhenTheFileIsMissingOrTheVersionDiffers()
    {
        string message;
        // The extracted version matches the install, so nothing is outdated and the message is
        // empty.
        Assert.False(DatabaseManager.IsDbOutdated(mDb.Game, out message));
        Assert.Equal(string.Empty, message);

        string otherGame = System.IO.Path.Combine(mDb.Folder, "game");
        Directory.CreateDirectory(otherGame);
        // A second folder holding only a version.id with another version is enough to mark the
        // database outdated, and the message quotes that version.
        File.WriteAllText(System.IO.Path.Combine(otherGame, "version.id"), "0.0.1\n");
        Assert.True(DatabaseManager.IsDbOutdated(otherGame, out message));
        Assert.Contains("0.0.1", message);

        // With DataPath on a folder that has no database file, the check reports it missing. The
        // finally block restores the path, which the fixture and the other tests share.
        DatabaseManager.DataPath = otherGame;
        try
        {
            Assert.True(DatabaseManager.IsDbOutdated(mDb.Game, out message));
            Assert.Contains("missing", message);
        }
        finally
        {
            DatabaseManager.DataPath = mDb.Folder;
        }
    }
}
