/*
 * Loads tutorial steps from a CSV config into tutorialConfigList, one entry per row in file order:
 * the step type from column 0, a string from column 1 and an int from column 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialConfigData
{
	public TutorialStepType tutorialStepType;
	public string StringData;
	public int IntData;
}

public class TutorialConfig : ConfigMonoBehaviour
{
	public List< TutorialConfigData > tutorialConfigList = new List< TutorialConfigData >();

	public override ConfigFileType GetConfigFileType()
	{
		return ConfigFileType.TutorialConfig;
	}
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetConfig( ConfigFile.CSVData data )
	{
		// Clearing first makes a reload replace the steps instead of appending to them.
		tutorialConfigList.Clear();

		for( int row = 0; row < data.numRows; row ++){

			TutorialConfigData tutorialData = new TutorialConfigData();
			tutorialConfigList.Add( tutorialData );
			
			data.GetEnumValue< TutorialStepType >( 0, row , out tutorialData.tutorialStepType );
			data.GetStringValue( 1, row , out tutorialData.StringData );
			data.GetIntValue( 2, row, out tutorialData.IntData );
		}
	}
}
