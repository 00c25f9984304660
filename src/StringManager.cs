/*
 * Holds integer-indexed strings, each tagged with a StringType, on one scene object that survives
 * scene loads. Awake removes duplicates and creates the dictionary, so adding and looking up
 * strings only works after the surviving instance's Awake has run.
 */
using SelveLin;
using System.Collections.Generic;
using UnityEngine;

public class StringManager : DispatcherObject
{
    public static StringManager Instance
    {
        get
        {
            // Finds the scene object on first access and stays null if the scene has none.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<StringManager>();
            }
            return m_instance;
        }
        private set { }
    }
    private static StringManager m_instance;

    private Dictionary<int, StringDataInfo> m_stringDBList;

    public StringManager()
    {
    }	

    #region Common Interface

    public override void Awake()
    {
        base.Awake();

        // A second manager (LoginScene loaded again) leaves the first one in charge.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Only the kept instance reaches this, so a destroyed duplicate never gets a dictionary.
        initialize();

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
    }	

    private void Update()
    {
    }

    #endregion

    public void AddStringData(int _index, StringType _type = StringType.None, string _stringData = "")
    {
        // A duplicate index is ignored, so the first text added for an index stays.
        if (!m_stringDBList.ContainsKey(_index))
            m_stringDBList.Add(_index, new StringDataInfo(_index, _type, _stringData));
    }

    public List<string> GetDataListByType(StringType _type)
    {
        List<string> stringDataList = new List<string>();
        // Returns an empty list when no entry has the type.
        foreach (var strData in m_stringDBList)
        {
            if (strData.Value.Type == _type)
                stringDataList.Add(strData.Value.StringData);
        }
        return stringDataList;
    }

    public string GetData(int _index)
    {
        // A missing index gives a placeholder rather than null; for example, index 7 yields "Not
        // found string by (7)".
        string stringData = "Not found string by (" + _index + ")";
        if (m_stringDBList.ContainsKey(_index))
            stringData = m_stringDBList[_index].StringData;
        return stringData;
    }

    private void initialize()
    {
        m_stringDBList = new Dictionary<int, StringDataInfo>();
    }
}
