/*
 * Holds an editable grid as an ArrayList of rows, each row an ArrayList of cells, and draws it
 * with immediate-mode GUI. CreateTable, called on each OnGUI pass, shows the rows that pass the
 * search filter, each with a toggle that marks it for removal and with text fields whose edits are
 * written straight back into the row. Delete then removes the marked rows, and Cancel drops the
 * marks. GetAttributes reads row 0 as the header, and EditRow replaces the row whose first cell
 * matches.
 */
using UnityEngine;
using System.Collections;

public class UTable
{
    /// <summary>
    /// Each element is expected to be an ArrayList; Delete and EditRow cast elements to it.
    /// </summary>
    public ArrayList row = new ArrayList();

    public int row_count = 0;
    public int column_count = 0;

    private Vector2 scrollPos = new Vector2(0, 0);

    /// <summary>
    /// Holds the same row objects that row holds, so Delete matches them by reference.
    /// </summary>
    public ArrayList remover = new ArrayList();
    public ArrayList selected_row = new ArrayList();

    public bool hilight_empty = false;
    public Color hilightColor;
    private Color normalColor;

    /// <summary>
    /// Call from OnGUI: draws rows 0 to rows - 1 through CreateRow in a scroll view of width by
    /// height.
    /// </summary>
    public void CreateTable(int rows, int columns, float width, float height, int[] hilight_col, string[] searchKeys)
    {
        normalColor = GUI.color;
        shownRows = 0;
        // The content size covers all rows, even when the search filter shows fewer of them.
        scrollPos = GUI.BeginScrollView(new Rect(0, 0, width, height), scrollPos, new Rect(0, 0, ToggleWidth + columns * CellWidth, rows * CellHeight));
        for (int i = 0; i < rows && i < row.Count; i++)
        {
            CreateRow(i, columns, hilight_col, searchKeys);
        }
        GUI.EndScrollView();
        GUI.color = normalColor;
    }

    public void Delete()
    {
        foreach (ArrayList o in remover)
        {
            row.Remove(o);
        }

        remover = new ArrayList();
        // row_count is updated only here; AddRowData leaves it unchanged.
        row_count = row.Count;
    }

    public void Cancel()
    {
        remover = new ArrayList();
    }

    public string Get(int i, int j)
    {
        if (row[i] != null)
        {

            if ((row[i] as ArrayList)[j] != null)
            {
                return (row[i] as ArrayList)[j] as string;
            }
            else
            {

                return string.Empty;
            }

        }
        else
        {
            return string.Empty;
        }
    }

    public ArrayList GetRow(int i)
    {
        // Out-of-range or non-list rows give an empty list, so callers need no bounds check.
        if (i >= 0 && i < row.Count && row[i] is ArrayList)
        {
            return row[i] as ArrayList;
        }
        else
        {
            return new ArrayList();
        }
    }

    public void EditRow(ArrayList data)
    {
        foreach (ArrayList i in row)
        {
            string s = i[0] as string;
            if (s == data[0] as string)
            {
                // Only the first match is replaced, and it keeps its position.
                int index = row.IndexOf(i);
                row.Remove(i);
                row.Insert(index, data);
                return;
            }
        }
    }

    public ArrayList GetAttributes()
    {
        ArrayList attr = new ArrayList();
        if (row.Count > 0 && row[0] is ArrayList)
        {
            for (int i = 0; i < (row[0] as ArrayList).Count; i++)
            {
                string s = (row[0] as ArrayList)[i] as string;
                // Empty and non-string header cells are skipped, so the result can be shorter than
                // row 0.
                if (s != null && s.Length > 0)
                {
                    attr.Add(s);
                }
            }
        }
        return attr;
    }

    const float ToggleWidth = 40, CellWidth = 100, CellHeight = 25;
    private int shownRows;

    /// <summary>
    /// Skips the row unless it holds one of searchKeys (when any are given); the toggle, labelled
    /// with the row index, queues the row in remover and selected_row.
    /// </summary>
    void CreateRow(int currentRow, int _columnCount, int[] hilight_col, string[] searchKeys)
    {
        ArrayList data = GetRow(currentRow);
        bool found = searchKeys == null || searchKeys.Length == 0;
        for (int k = 0; !found && k < searchKeys.Length; k++)
        {
            foreach (object cell in data)
            {
                // A row matches if any cell contains any key; for example, keys {"ab", "x"} match
                // a row with the cell "cab".
                found |= cell != null && cell.ToString().Contains(searchKeys[k]);
            }
        }
        if (!found)
            return;

        // Only shown rows move the y position down, so filtered-out rows leave no gaps.
        float y = shownRows++ * CellHeight;
        bool queued = remover.Contains(data);
        // The toggle returns its new state; a value that differs from queued means it was clicked
        // this frame.
        if (GUI.Toggle(new Rect(0, y, ToggleWidth, CellHeight), queued, currentRow.ToString()) != queued)
        {
            if (queued)
            {
                remover.Remove(data);
                selected_row.Remove(data);
            }
            else
            {
                remover.Add(data);
                selected_row.Add(data);
            }
        }

        for (int j = 0; j < _columnCount && j < data.Count; j++)
        {
            string cell = data[j] as string ?? string.Empty;
            // For example, hilight_col {2} tints column 2 of every row; with hilight_empty set,
            // every empty cell is tinted as well.
            bool hilight = (hilight_col != null && System.Array.IndexOf(hilight_col, j) >= 0) || (hilight_empty && cell.Length == 0);
            GUI.color = hilight ? hilightColor : normalColor;
            // TextField returns the edited text, and storing it back in place makes typing change
            // the table data.
            data[j] = GUI.TextField(new Rect(ToggleWidth + j * CellWidth, y, CellWidth, CellHeight), cell);
        }
        GUI.color = normalColor;
    }

    ArrayList Parse(string text)
    {
        string[] rows = text.Split('\n');

        ArrayList raw_data = new ArrayList();

        return raw_data;
    }

    public void AddRowData(ArrayList data)
    {
        row.Add(data);
    }
}
