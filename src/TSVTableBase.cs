using UnityEngine;

/// <summary>
/// Base of the tools that take TSV tables from a spreadsheet: url is the sheet's export address,
/// ending where a sheet id goes (for example "...&gid="), and a subclass applies the tables in applyTable.
/// </summary>
public class TSVTableBase : MonoBehaviour
{
    public string url;

    protected virtual void applyTable()
    {
    }
}
