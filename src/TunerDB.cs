/*
 * Serializable holder for a version string, a name and a list of ABSet entries.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class TunerDB{

	//在firebase上的版本号
	public string tunerVersion;

	//在firebase上的tunerDB名称，用于log判断
	public string tunerName;

	//关卡集合 将Top1000挑出，200，300，400，500分别进入关卡属性倾向判断
	public List<ABSet> ABSet;
	
	/// <summary>
	/// Leaves every field null until assigned, including the ABSet list.
	/// </summary>
	public TunerDB(){
	}
}
