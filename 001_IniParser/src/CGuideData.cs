/*
 * Persists the player's guide progress for one server in a binary file named at construction. The
 * file holds three 32-bit integers: the current guide id, the step, and the id of the last
 * completed guide. Each change method writes the file at once, so the progress on disk follows
 * every step.
 */
using UnityEngine;

public class CGuideData
{
    string m_FileName;
	public int GuideID;
	public EGUIDE_STEP GuideStep;
    public int GuideDefComplteID;

    public bool GuideComplete
    {
        get
        {
            // A value of 0 means nothing is completed. Otherwise completion means the saved id
            // equals the id of the definition at GetGuideMax, and .Value throws if that definition
            // is absent.
            if (GuideDefComplteID == 0)
                return false;

            SGuideDef? GuideDef = Global.DataMgr.GetGuideDef((ushort)Global.DataMgr.GetGuideMax());
            if (GuideDefComplteID == GuideDef.Value.Id)
            {
                return true;
            }

            return false;
        }
    }

    public CGuideData( string FileName)
    {
        m_FileName = FileName;
    }

    public void LoadData()
    {
        string strFileName = Util.CFilePath.GetApplicationPathForFile(m_FileName);

        if (System.IO.File.Exists(strFileName))
        {
            using (System.IO.FileStream fs = System.IO.File.OpenRead(strFileName))
            {
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs))
                {
                    GuideID = reader.ReadInt32();
                    GuideStep = (EGUIDE_STEP)reader.ReadInt32();                    
                    GuideDefComplteID = reader.ReadInt32();
                }
            }
        }
        else
        {
            GuideID = 0;
            GuideStep = EGUIDE_STEP.None;
            GuideDefComplteID = 0;
        }
    }

    public bool CheckEndActiveGuide()
    {
        // Needs Global.HERO to be set; the result is true once the hero's level reaches
        // GuideLimitLevelMAX.
        if (Global.DataMgr.GuideLimitLevelMAX <= Global.HERO.ObjectInfo.m_Lev)
        {
            return true;
        }

        return false;
    }


    public void SaveData()
    {
        string strFileName = Util.CFilePath.GetApplicationPathForFile(m_FileName);
        using (System.IO.FileStream fs = new System.IO.FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs))
            {                
                // The order must match LoadData: GuideID, then GuideStep as an int, then
                // GuideDefComplteID.
                writer.Write(GuideID);
                writer.Write((int)GuideStep);
                writer.Write(GuideDefComplteID);
            }
        }
    }
  
    public void Reset()
    {
        GuideID = 0;
        GuideStep = EGUIDE_STEP.None;
        GuideDefComplteID = 0;
        SaveData();
    }

	public void SaveGuideStep(EGUIDE_STEP step, int guideID)
	{
		GuideID = guideID;
		GuideStep = step;
        SaveData();		
	}

    public void SaveCompleteGuide(int CompleteID)
    {
        // Completing a guide clears the current guide and step and records the completed id.
        GuideID = 0;
        GuideStep = EGUIDE_STEP.None;
        GuideDefComplteID = CompleteID;
        SaveData();
    }
}
