/*
 * Static list that collects transpose rows in the order DataAdd receives them; GetList returns the
 * live list itself.
 */
using System.Collections.Generic;
using CSVScriptList;

public static class TransposeData
{
    private static List<transpose> List_transpose = new List<transpose>();
    public static void DataAdd(transpose transpose)
    {
        List_transpose.Add(transpose);
    }

    public static List<transpose> GetList()
    {
        return List_transpose;
    }


}
