using System.IO;
using DG.Tweening.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CSVLoadManager
{
    /// <summary>
    /// 加载本地Csv文件所有文件的路径
    /// </summary>
    static Dictionary<string, string> CsvFileList = new Dictionary<string, string>();

    /// <summary>
    /// 根据csv名称加载非编辑器下本地路径的csv文件
    /// </summary>
    /// <param name="csv_name"></param>
    /// <returns></returns>
    public static string LoadCSVByName(string csv_name)
    {
        // Every ".csv" occurrence is removed, so "storebase.csv" and "storebase" look up the same
        // key.
        csv_name = csv_name.Replace(".csv", string.Empty);

        // An empty dictionary means it has not been built yet, so the folder is scanned here once
        // and reused on later calls.
        if (CsvFileList.Count == 0)
        {
            CreateCsvFileList();
        }

        if (!CsvFileList.ContainsKey(csv_name))
        {
            UnityEngine.Debug.LogError("Resources/Csv路径下不包含文件：" + csv_name);
            return null;
        }
        // The request is polled in an empty loop until it is done, so this call blocks the calling
        // thread for the whole read.
        string urlFile = "file://" + CsvFileList[csv_name];
        WWW csvWWW = new WWW(urlFile);
        while (!csvWWW.isDone)
        {
        }
        return csvWWW.text;
    }

    public static string ResourcesLoadCSVByName(string csv_name) {
        csv_name = csv_name.Replace(".csv", string.Empty);
        TextAsset textAsset = UnityEngine.Resources.Load("Csv/" + csv_name) as TextAsset;
        
        return textAsset.text;
    }
    /// <summary>
    /// 从Csv文件路径下，加载所有的文件名、路径到CsvFileList
    /// </summary>
    static void CreateCsvFileList()
    {
        string path = UnityEngine.Application.dataPath + @"/Resources/Csv/";
        string[] csvPathArr = Directory.GetFiles(path, "*.csv", SearchOption.AllDirectories);
        string file = string.Empty;
        for (int i = 0; i < csvPathArr.Length; i++)
        {
            file = csvPathArr[i].Replace(path, string.Empty);     //去除之前的绝对路径
            string[] name = file.Split('/');
            for (int k = 0; k < name.Length; k++)
            {
                if (name[k].Contains(".csv"))
                {
                    // The key is the bare file name, so files in different subfolders share one
                    // key space, and Dictionary.Add throws on a second file with the same name.
                    CsvFileList.Add(name[k].Replace(".csv", string.Empty), csvPathArr[i]);
                }
            }
        }
    }

    static void ShowCsvFileList()
    {
        UnityEngine.Debug.Log("CsvFileList长度:" + CsvFileList.Count);
        foreach (var item in CsvFileList)
        {
            UnityEngine.Debug.Log("文件名：" + item.Key + " 路径：" + item.Value);
        }
    }

    /// <summary>
    /// 获取本地Csv文件路径下所有文件列表
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, string> GetCsvFileList()
    {
        // Clearing first avoids duplicate-key exceptions from Add when the folder is scanned
        // again.
        CsvFileList.Clear();
        CreateCsvFileList();

        return CsvFileList;
    }
}
