/*
 * Tests the config editor and the XML table tool. The config tests write config.txt with SAVE,
 * edit it, then read it back with LOAD and restore the defaults with NEW. They also check that
 * decimal parameters parse the same under a comma-decimal culture. The table tests write rows with
 * CreatexML and read them back through ParseXML and XMLHelper. They then draw a UTable through
 * TableView's OnGUI, using a search key, and tick a row to queue it for Delete.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// ConfigController's editor: SAVE, LOAD and NEW on config.txt in the data folder.
/// </summary>
public class ConfigEditorTests
{
    [Fact]
    public void ConfigEditorSavesLoadsAndRestoresTheDefaults()
    {
        Play.Boot();
        ConfigController.Show(true);
        // SAVE writes every parameter as "name:value;" into config.txt in the data folder.
        Play.Do("tap SAVE");
        string file = Path.Combine(Play.Folder, "config.txt");
        string saved = File.ReadAllText(file);
        Assert.Contains("Ammo*:30;", saved);
        // The value is changed in the file only; LOAD must pick up 7, and NEW must bring back the
        // default 30.
        File.WriteAllText(file, saved.Replace("Ammo*:30;", "Ammo*:7;"));
        Play.Do("tap LOAD");
        Assert.Equal(7f, ConfigController.FindFloat("Ammo*"));
        Play.Do("tap NEW");
        Assert.Equal(30f, ConfigController.FindFloat("Ammo*"));
    }

    [Fact]
    public void ConfigEditorShownAgainKeepsItsRows()
    {
        Play.Boot();
        ConfigController.Show(true);
        Play.Do("wait 0.1");
        // A second Show must not lose the rows the first one drew.
        ConfigController.Show(true);
        Assert.Contains("gui Ammo*\n", Play.Do("wait 0.1", "screen"));
    }

    [Fact]
    public void DecimalParametersReadTheSameUnderACommaDecimalCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE uses a comma for decimals, so 0.5 proves the config's dot-decimal values are
            // not parsed with the current culture. The finally block restores the culture because
            // all tests share this process.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Play.Boot();
            Assert.Equal(0.5f, ConfigController.FindFloat("TarX*"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}

/// <summary>
/// Draws a UTable from OnGUI, as a table tool would, with a search key.
/// </summary>
public class TableView : MonoBehaviour
{
    public UTable table;
    public string[] keys;

    void OnGUI()
    {
        table.CreateTable(table.row.Count, 2, 400, 300, null, keys);
    }
}

/// <summary>
/// The XML table tool: CreatexML against ParseXML, and UTable's drawing, search and delete queue.
/// </summary>
public class XmlTableTests
{
    /// <summary>
    /// Builds the ArrayList-of-ArrayLists shape that CreatexML, ParseXML and AddRowData use; the
    /// first array is the header row.
    /// </summary>
    static ArrayList Rows(params string[][] rows)
    {
        ArrayList list = new ArrayList();
        foreach (string[] r in rows)
            list.Add(new ArrayList(r));
        return list;
    }

    [Fact]
    public void TableWrittenByCreatexmlReadsBackThroughBothReaders()
    {
        // The empty notes and "two words" check that empty and spaced values survive the round
        // trip.
        ArrayList rows = Rows(new[] { "name", "kind", "note" }, new[] { "apple", "fruit", "" }, new[] { "carrot", "root", "two words" }, new[] { "pear", "fruit", "" });
        string name = "table" + Guid.NewGuid().ToString("N");
        // ParseXML and XMLHelper take only the name, so the file goes under Resources with a .txt
        // extension. The GUID name keeps runs apart, and the finally block deletes the file.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
        try
        {
            XMLCreator.CreatexML(file, rows);
            Assert.Equal(string.Empty, XMLCreator.error);
            Assert.Equal(rows, XMLCreator.ParseXML(name));
            Node[] fruit = new XMLHelper(name).GetNodesWithParam("kind", "fruit");
            // Only rows whose kind is fruit come back, in file order.
            Assert.Equal(new[] { "apple", "pear" }, fruit.Select(n => n.GetValue("name")));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void BlankAndTextOnlyLinesAreSkippedByTheLineReader()
    {
        string name = "table" + Guid.NewGuid().ToString("N");
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
        try
        {
            // The blank line and the bare "fruits" text line must be skipped; the header comes
            // from the attribute names.
            File.WriteAllText(file, "<table>\n<row name=\"apple\" kind=\"fruit\" />\n\nfruits\n<row name=\"pear\" kind=\"fruit\" />\n</table>\n");
            Assert.Equal(Rows(new[] { "name", "kind" }, new[] { "apple", "fruit" }, new[] { "pear", "fruit" }), XMLCreator.ParseXML(name));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void TableDrawnWithASearchKeyShowsMatchingRowsAndQueuesATickedRowForDelete()
    {
        Play.Boot();
        UTable table = new UTable();
        foreach (ArrayList r in Rows(new[] { "name", "kind" }, new[] { "apple", "fruit" }, new[] { "carrot", "root" }, new[] { "banana", "fruit" }))
            table.AddRowData(r);
        TableView view = new GameObject("Table").AddComponent<TableView>();
        view.table = table;
        view.keys = new[] { "fruit" };
        ConfigController.Show(true);
        string s = Play.Do("wait 0.1", "screen");
        // The search key "fruit" leaves rows 1 and 3 (apple, banana); row 0, the header, and row
        // 2, carrot, are not drawn.
        Assert.Contains("gui 1\n", s);
        Assert.Contains("gui 3\n", s);
        Assert.DoesNotContain("gui 0\n", s);
        Assert.DoesNotContain("gui 2\n", s);
        // Ticking row 3 only queues it in remover; the row stays in the table until Delete.
        Play.Do("tap 3");
        Assert.Equal(new[] { table.row[3] }, table.remover.ToArray());
        table.Delete();
        Assert.Equal(Rows(new[] { "name", "kind" }, new[] { "apple", "fruit" }, new[] { "carrot", "root" }), table.row);
    }
}
