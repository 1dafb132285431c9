/*
 * Keeps a table of soul skill properties keyed by generated integer indexes. GetInstance creates
 * the single instance lazily, calls Init and registers it with MainController as a logic object;
 * ReleaseInstance only drops the static reference. Callers pass a comma-separated value string,
 * get back the new index, and later look the property up by that index. Setup clears the table but
 * leaves the index counter running.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SoulSkillPropertyController : IManager, OBDEZA.IMNotificationObserver {

    static SoulSkillPropertyController _instance = null;
	private Dictionary<int, SoulSkillProperty> _soulProperties;
    /// <summary>
    /// Next index to hand out. It only ever increases, so indexes stay unique for the life of the
    /// instance, even after Setup clears the table.
    /// </summary>
    private int _soulSkillIndexGenerated;
    
	private SoulSkillPropertyController()
	{
		_soulProperties = new Dictionary<int, SoulSkillProperty>();
        _soulSkillIndexGenerated = 0;
	}
    
    public static SoulSkillPropertyController GetInstance () {
        if (_instance != null) {
            return _instance;
        }
        _instance = new SoulSkillPropertyController ();
        _instance.Init ();
        MainController.GetInstance().AddLogic(_instance);
        return _instance;
    }

    public static void ReleaseInstance() {
        _instance = null;
    }

    #region INTERFACE
    public Type ClassType() {
        return GetType();
    }

    public void SaveAllToDisk()
    {

    }

    public void LoadAllFromDisk()
    {
    }

    public void MUpdate(float deltaTime)
    {
    } 
    
    public MainController.Flag GetFlag()
    {
       return MainController.Flag.kFlag_None;
    }
    
    public void Setup(object a)
    {
        RemoveAllSkillProperties();
    }
    #endregion

    public void Init()
    {
    }

	private void Start()
	{
	}
    
    #region GENERATE_SKILL_PROPERTIES

    /// <summary>
    /// Splits values on commas and reads positions 0 to 3 as damage, time, value1 and value2. For
    /// example, "120,3" gives damage 120 and time 3.
    /// </summary>
    public int AddSoulSkillProperty(SoulSkillType type, string values, int isAwakenSkill, float awakenBonus, int floorId)
    {
        int index = _soulSkillIndexGenerated;
        string[] valueStrings = values.Split(',');
        
        int damage = MParser.ArrayItemParseToInt(ref valueStrings, 0, 0);
        int time = MParser.ArrayItemParseToInt(ref valueStrings, 1, 0);
        int value1 = MParser.ArrayItemParseToInt(ref valueStrings, 2, 0);
        int value2 = MParser.ArrayItemParseToInt(ref valueStrings, 3, 0);

        SoulSkillProperty prop = new SoulSkillProperty(index, type, damage, time, value1, value2, isAwakenSkill, awakenBonus, floorId);
        // The counter advances only after the property captures the index, so the returned index
        // equals prop.index.
        _soulSkillIndexGenerated++;
        AddSoulSkillProperty(prop);
        return index;
    }

	private void AddSoulSkillProperty(SoulSkillProperty property)
	{
		int index = property.index;
		// An entry already stored under the same index is replaced.
		if (_soulProperties.ContainsKey(index)) {
            _soulProperties.Remove(index);
        }
		_soulProperties[index] = property;
	}
    
	/// <summary>
	/// Returns null instead of throwing when the index was never added or has been cleared by
	/// Setup.
	/// </summary>
	public SoulSkillProperty GetSoulPropertyByID(int index)
	{
		if (_soulProperties.ContainsKey(index)) {
            return _soulProperties[index];
        }
        return null;
	}

	private void RemoveAllSkillProperties()
	{
		_soulProperties.Clear ();
	}
    
    #endregion
    
	public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object sender = null, object userInfo = null)
	{
		switch (notificationID) {
		default:
			break;
		}
	}
}
