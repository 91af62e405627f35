/*
 * Renders items and nanos to HTML from the extracted database and checks text fragments of the
 * output. It also checks the formatter's static helpers for operators, slots, stat names and
 * values, and times. The HTML tests join the DataAO collection and its fixture, because ToHtml
 * needs the items database and an Mmdb opened from the install. The rule tests use neither.
 */
using System;
using System.IO;
using Xunit;
using Zenvodor.Data.AO;
using Zenvodor.Utilities;

[Collection("DataAO")]
public class ItemFormatterTests : IClassFixture<ExtractedDatabase>
{
    private readonly ExtractedDatabase mDb;

    public ItemFormatterTests(ExtractedDatabase db)
    {
        mDb = db;
    }

    [Fact]
    public void ToHtmlShowsAnItemAndANano()
    {
        Mmdb mmdb = Mmdb.Open(mDb.Game);
        Item bracer = Item.Load(290041);
        // The Mmdb has to be set before ToHtml; without it ToHtml returns null, as the next test
        // shows.
        bracer.Mmdb = mmdb;
        string html = bracer.ToHtml();
        Assert.Contains("<td class='rarity0'>Lumenite-Set Bracer</td>", html);
        Assert.Contains("QL: </span>200</div>", html);
        // Only the first slot of the location is bold.
        Assert.Contains("Location:</span> <b>Right Wrist</b>, Left Wrist</div>", html);
        // The equip delay is shown through FormatTime, giving 1.5s.
        Assert.Contains("Equip Delay:</span> 1.5s</div>", html);
        // Postfix requirements read back to front under the implied self target; the Not folds
        // into the profession term before it.
        Assert.Contains("<span class='header'>To Wear:</span><br><span class='header'>On self:</span><br>"
            + "<div class='indent'>Must be wearing <a href='item://290050'>Resonance Attunement Band</a> <i>and</i></div>"
            + "<div class='indent'>Not <b>Engineer</b> <i>and</i></div>"
            + "<div class='indent'><b>Agility</b> &gt;= <span class='headline'>421</span> <i>and</i></div>"
            + "<div class='indent'><b>Level</b> &gt;= <span class='headline'>151</span></div>", html);
        Assert.Contains("On Wear<br><div class='indent'>Wearer:<div class='indent'>Modify Agility 45</div>"
            + "<div class='indent'>Cast Nano <a href='nano://290500'>Lumenite Resonance</a>", html);
        Assert.Contains("Must not be in combat", html);

        Nano nano = Nano.Load(290500, DatabaseManager.ItemsDatabase);
        nano.Mmdb = mmdb;
        html = nano.ToHtml();
        Assert.Contains("<td class='headline'>Lumenite Resonance</td>", html);
        Assert.Contains("School:</span> Protection</div>", html);
        Assert.Contains("Duration:</span> 3m</div>", html);
        // The or that joins the two terms stays on the line before the "On target" header, where
        // the requirement's target changes.
        Assert.Contains("<b>Intelligence</b> &gt;= <span class='headline'>81</span> <i>or</i></div><span class='header'>On target:</span><br>"
            + "<div class='indent'><b>Level</b> &gt;= <span class='headline'>6</span></div>", html);
        Assert.Contains("Target:<div class='indent'>Modify Agility 25</div>", html);
    }

    [Fact]
    public void ToHtmlIsNullWithALogLineWhenALinkIsMissing()
    {
        string log = "itemformatter-" + Guid.NewGuid().ToString("N") + ".log";
        Log.Start(log, System.IO.Path.GetTempPath());
        // An ItemInfo that has only one of its two links gives null and logs a line naming the
        // missing one: the first lacks the database, the second the MMDB.
        Assert.Null(new ItemInfo { Mmdb = new Mmdb() }.ToHtml());
        Assert.Null(new ItemInfo { Database = DatabaseManager.ItemsDatabase }.ToHtml());
        // Log.Start writes to the named file in the given folder, and the test reads that file
        // back.
        string text = File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(), log));
        Assert.Contains("Database link missing", text);
        Assert.Contains("MMDB link missing", text);
    }
}

/// <summary>
/// These tests touch no database, so the class stays outside the collection.
/// </summary>
public class ItemFormatterRuleTests
{
    [Fact]
    public void GetAttrOpShowsStrictComparisonsInclusive()
    {
        int value = 10;
        // A strict comparison is shown as an inclusive one by moving the value one step: > 10
        // becomes >= 11 and < 10 becomes <= 9. NotEqual leaves the value as it is.
        Assert.Equal("&gt;=", ItemFormatter.GetAttrOp((int)OperatorKey.GreaterThan, ref value));
        Assert.Equal(11, value);
        value = 10;
        Assert.Equal("&lt;=", ItemFormatter.GetAttrOp((int)OperatorKey.LessThan, ref value));
        Assert.Equal(9, value);
        value = 10;
        Assert.Equal("!=", ItemFormatter.GetAttrOp((int)OperatorKey.NotEqual, ref value));
        Assert.Equal(10, value);
    }

    [Fact]
    public void GetSlotNamesTheSlotsOfThePage()
    {
        // The slot is a bit mask read according to the item type. On a weapon 64 | 256 names both
        // hands. The same bit 2 names different slots on armor and on an implant, and a Misc item
        // shows the raw number.
        Assert.Equal("Right Hand, Left Hand", ItemFormatter.GetSlot(64 | 256, ItemType.Weapon));
        Assert.Equal("Neck", ItemFormatter.GetSlot(2, ItemType.Armor));
        Assert.Equal("Eyes", ItemFormatter.GetSlot(2, ItemType.Implant));
        Assert.Equal("2", ItemFormatter.GetSlot(2, ItemType.Misc));
    }

    [Fact]
    public void NamesAndValuesOfStats()
    {
        // A double underscore becomes a hyphen and a single one a space.
        Assert.Equal("Jobe-Chipped CyberDeck", ItemFormatter.CleanEnum(WornItem.Jobe__Chipped_CyberDeck));

        Mmdb empty = new Mmdb();
        // A known key is named after its enum member, and an unknown number falls back to "Stat"
        // and the number.
        Assert.Equal("NanoSchool", ItemFormatter.GetAttr((int)AttributeKey.NanoSchool, empty));
        Assert.Equal("Stat 17", ItemFormatter.GetAttr(17, empty));
        // A value shown as a name differs from value.ToString(); one that is no member does not.
        Assert.Equal("Visible, Special", ItemFormatter.GetAttrValue((int)AttributeKey.Flags, 255, 33, empty));
        Assert.Equal("9", ItemFormatter.GetAttrValue((int)AttributeKey.NanoSchool, 255, 9, empty));
        Assert.Equal("3", ItemFormatter.GetAttrValue((int)AttributeKey.Profession, 255, 3, empty));
        Assert.Equal("1200", ItemFormatter.GetAttrValue(17, 255, 1200, empty));
    }

    [Fact]
    public void FormatTimeLeavesOutZeroParts()
    {
        Assert.Equal("2.5s", ItemFormatter.FormatTime(2.5));
        Assert.Equal("3m", ItemFormatter.FormatTime(180));
        // 86460.5 seconds is 86400 + 60 + 0.5, giving days, minutes and seconds, with the zero
        // hours left out.
        Assert.Equal("1d 1m 0.5s", ItemFormatter.FormatTime(86460.5));
    }
}
