/*
 * Drives character creation: the player picks gender, race, class and a hair style, a preview
 * model kept by Global.SelectMgr follows each choice, and a name prompt sends the creation
 * request. Activation resets every choice to male human fighter, builds the model and hides it
 * until equipment loading reports in; deactivation and OnDestroy delete it. Each selection handler
 * stores the new value in its field first, because the model and label updates after it read those
 * fields. m_bNetLcok is set just before the request goes out and blocks further name prompts until
 * SetNetLock clears it.
 */
using System.Reflection;
using UnityEngine;

public class CCreateWindow : CWindow
{
    /// <summary>
    /// Gender buttons are indexed directly by the gender enum value, so index 0 matches gender
    /// value 0.
    /// </summary>
    public CButtonControl[] m_GenderButton;

    /// <summary>
    /// Race buttons are indexed by race value minus one; see SetRace.
    /// </summary>
    public CButtonControl[] m_RaceButton;
    public UILabel m_RaceLabel;
    public UILabel m_RaceTextLabel;
    /// <summary>
    /// SetRace gives every sprite in this array the same image id.
    /// </summary>
    public UISprite[] m_RaceSprite;

    public CButtonControl[] m_ClassButton;
    public UILabel m_ClassLabel;
    public UILabel m_ClassTextLabel;
    public UISprite[] m_ClassSprite;

    /// <summary>
    /// Hair buttons choose a group and sub-buttons choose a variant within it; SetHair combines the
    /// two into m_Hair.
    /// </summary>
    public CButtonControl[] m_HairButton;
    public CButtonControl[] m_HairSubButton;

    private ECHARACTER_RACE m_Race = ECHARACTER_RACE.ECHARACTER_RACE_HUMAN;
    private ECHARACTER_CLASS m_Class = ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER;
    private ECHARACTER_GENDER m_Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;

    /// <summary>
    /// Selected hair group and variant indexes; SetHair_Init resets both to 0 on any gender or race
    /// change.
    /// </summary>
    private ushort m_HaiaGroup = 0;
    private ushort m_HaiaSub = 0;
    /// <summary>
    /// Hair id sent with the creation request, always computed as group * 3 + variant.
    /// </summary>
    private ushort m_Hair = 0;

    /// <summary>
    /// Face id sent with the creation request; nothing in this class changes it from 0.
    /// </summary>
    private ushort m_Face = 0;

    /// <summary>
    /// While true, OnBtnCreate opens no name prompt.
    /// </summary>
    private bool m_bNetLcok = false;

    protected override void InitWindow()
    {
    }

    /// <summary>
    /// Drops the preview model when the window object is destroyed, as deactivation does.
    /// </summary>
    [ObfuscationAttribute(Exclude = true)]
    public void OnDestroy()
    {
        Global.SelectMgr.DeleteModel();
    }

    /// <summary>
    /// Highlights the selected race button, sets the race sprites and title, and fills the
    /// description from the definition for the current race and class pair. Button i is selected
    /// when i equals race minus one, so race value 1 selects the first button and a value outside
    /// 1..Length leaves every button dimmed.
    /// </summary>
    private void SetRace()
    {
        for (int i = 0; i < m_RaceButton.Length; ++i)
        {
            if (i == ((int)m_Race) - 1)
            {
                m_RaceButton[i].SetDisabledColor(false);
            }
            else
            {
                m_RaceButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_RaceSprite.Length; ++i)
        {
            // The sprite id is 199 plus the race value, e.g. race 2 gives 201; the title text id
            // is likewise 79 plus the race.
            Global.DataMgr.SetAtlasSprite((uint)(199 + (int)m_Race), m_RaceSprite[i]);
        }

        m_RaceLabel.text = string.Format("{0}", Global.DataMgr.GetInterFaceText(79 + (uint)((int)m_Race)));

        // The description depends on both race and class, so SetClass repeats this lookup; with no
        // definition the label is emptied instead of keeping the previous text.
        SCharacterDEF? characterDef = Global.DataMgr.GetCharacterDef((ushort)m_Race, (ushort)m_Class);
        if (characterDef.HasValue)
        {
            m_RaceTextLabel.text = Global.DataMgr.GetGameText(characterDef.Value.RaceTextId);
        }
        else
        {
            m_RaceTextLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Mirrors SetRace for class: button i is selected when i equals class minus one, the sprite id
    /// is 99 plus class and the title text id 89 plus class, e.g. class 1 gives sprite 100 and text
    /// 90.
    /// </summary>
    private void SetClass()
    {
        for (int i = 0; i < m_ClassButton.Length; ++i)
        {
            if (i == ((int)m_Class) - 1)
            {
                m_ClassButton[i].SetDisabledColor(false);
            }
            else
            {
                m_ClassButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_ClassSprite.Length; ++i)
        {
            Global.DataMgr.SetAtlasSprite((uint)(99 + (int)m_Class), m_ClassSprite[i]);
        }

        m_ClassLabel.text = string.Format("{0}", Global.DataMgr.GetInterFaceText(89 + (uint)((int)m_Class)));

        SCharacterDEF? characterDef = Global.DataMgr.GetCharacterDef((ushort)m_Race, (ushort)m_Class);
        if (characterDef.HasValue)
        {
            m_ClassTextLabel.text = Global.DataMgr.GetGameText(characterDef.Value.ClassTextId);
        }
        else
        {
            m_ClassTextLabel.text = string.Empty;
        }
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            m_Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
            m_Race = ECHARACTER_RACE.ECHARACTER_RACE_HUMAN;
            m_Class = ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER;
            // The hair reset and label updates run before the model exists, since they only touch
            // buttons, labels and m_Hair.
            SetHair_Init();
            SetRace();
            SetClass();

            for (int i = 0; i < m_GenderButton.Length; ++i)
            {
                if (i == (int)m_Gender)
                {
                    m_GenderButton[i].SetDisabledColor(false);
                }
                else
                {
                    m_GenderButton[i].SetDisabledColor(true);
                }
            }

            Global.SelectMgr.CreateModel(m_Gender, m_Race, m_Class, null, 1, 0);

            // The mesh is hidden here and shown again from the load callback below.
            Global.SelectMgr.Character.Unit.SetVisibleMeshRenderer(false, false);
            // Counts down once per equipment callback; the mesh is shown only when the fourth
            // callback brings the count to 0, and further callbacks drive it negative without
            // showing it again.
            int LoadCNT = 4;

            Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, false, (CPartsInfo part) =>
            {
                --LoadCNT;

                if (LoadCNT == 0)
                {
                    Global.SelectMgr.Character.Unit.SetVisibleMeshRenderer(true, false);
                }
            });

        }
        else
        {
            // Closing the window drops the preview model and the default equipment bundle data.
            Global.SelectMgr.DeleteModel();
            Global.SelectMgr.ClearDefaultEquipmentAssetBundleData();
        }
    }

    public void OnBtnCreate()
    {
        if (!IsNetLock())
        {
            // Opens a text-input box whose result is delivered to MsgBoxName.
            Global.WindowMgr.CreateMsgBoxEdit(Global.DataMgr.GetInterFaceText(37), this, MsgBoxName);
        }
    }

    /// <summary>
    /// Gender handlers reset hair, since hair button sprites depend on gender, hide equipment
    /// meshes, rebuild default parts with the reset m_Hair, and then reapply the selected equipment
    /// before updating highlights.
    /// </summary>
    public void OnBtnMale()
    {
        m_Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_MALE;
        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);

        for (int i = 0; i < m_GenderButton.Length; ++i)
        {
            if (i == (int)m_Gender)
            {
                m_GenderButton[i].SetDisabledColor(false);
            }
            else
            {
                m_GenderButton[i].SetDisabledColor(true);
            }
        }
    }

    public void OnBtnFemale()
    {
        m_Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE;
        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);

        for (int i = 0; i < m_GenderButton.Length; ++i)
        {
            if (i == (int)m_Gender)
            {
                m_GenderButton[i].SetDisabledColor(false);
            }
            else
            {
                m_GenderButton[i].SetDisabledColor(true);
            }
        }
    }

    /// <summary>
    /// Race handlers follow the same order as the gender handlers and then refresh race labels;
    /// hair resets because hair sprites also depend on race.
    /// </summary>
    public void OnBtnRace0()
    {
        m_Race = ECHARACTER_RACE.ECHARACTER_RACE_HUMAN;
        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);
        SetRace();
    }

    public void OnBtnRace1()
    {
        m_Race = ECHARACTER_RACE.ECHARACTER_RACE_ELF;
        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);
        SetRace();
    }

    public void OnBtnRace2()
    {
        m_Race = ECHARACTER_RACE.ECHARACTER_RACE_BEAST;
        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);
        SetRace();
    }

    /// <summary>
    /// Class changes keep hair and base parts; only equipment, the preview animation and the class
    /// labels change.
    /// </summary>
    public void OnBtnClass0()
    {
        m_Class = ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER;
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);
        Global.SelectMgr.SetSelectAni(m_Class);
        SetClass();
    }

    public void OnBtnClass1()
    {
        m_Class = ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER;
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);
        Global.SelectMgr.SetSelectAni(m_Class);
        SetClass();
    }

    public void OnBtnClass2()
    {
        m_Class = ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN;
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true, null);
        Global.SelectMgr.SetSelectAni(m_Class);
        SetClass();
    }

    public void SetNetLock(bool bLock)
    {
        m_bNetLcok = bLock;
    }

    public bool IsNetLock()
    {
        return m_bNetLcok;
    }

    /// <summary>
    /// Dragging rotates the preview about its second axis at half the horizontal drag, reversed: a
    /// drag of 10 to the right gives -5.
    /// </summary>
    public override void OnDragChild(GameObject Child, Vector2 Delta)
    {
        Global.SelectMgr.SetModelRotation(0.0f, -0.5f * Delta.x, 0.0f);
    }

    /// <summary>
    /// Highlights the chosen hair group and variant, then applies the combined id to the model.
    /// Example: group 2 with variant 1 gives m_Hair 7, and three groups of three variants span ids
    /// 0..8. An index beyond the button count highlights nothing.
    /// </summary>
    private void SetHair()
    {
        for (int i = 0; i < m_HairButton.Length; ++i)
        {
            if (i == m_HaiaGroup)
            {
                m_HairButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_HairSubButton.Length; ++i)
        {
            if (i == m_HaiaSub)
            {
                m_HairSubButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairSubButton[i].SetDisabledColor(true);
            }
        }

        m_Hair = (ushort)(m_HaiaGroup * 3 + m_HaiaSub);
        Global.SelectMgr.SetBaseHairParts(m_Race, m_Class, m_Gender, m_Hair);
    }

    /// <summary>
    /// Resets hair to group 0, variant 0 (id 0) and reloads the hair button sprites for the current
    /// gender and race without touching the model; callers apply m_Hair through SetDefaultParts.
    /// </summary>
    private void SetHair_Init()
    {
        m_HaiaGroup = 0;
        m_HaiaSub = 0;
        m_Hair = (ushort)(m_HaiaGroup * 3 + m_HaiaSub);

        uint SpriteId = 0;

        for (int i = 0; i < m_HairButton.Length; i++)
        {
            if (m_Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_MALE)
            {
                // Male sprite ids are 1000 + race * 10 + button index and female ones start at
                // 1100, e.g. race 2, button 1 gives 1021 or 1121; ids stay distinct only with
                // fewer than 10 buttons.
                SpriteId = 1000 + (uint)m_Race * 10 + (uint)i;
            }
            else
            {
                SpriteId = 1100 + (uint)m_Race * 10 + (uint)i;
            }

            m_HairButton[i].SetSprite(SpriteId);
        }

        for (int i = 0; i < m_HairButton.Length; ++i)
        {
            if (i == m_HaiaGroup)
            {
                m_HairButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_HairSubButton.Length; ++i)
        {
            if (i == m_HaiaSub)
            {
                m_HairSubButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairSubButton[i].SetDisabledColor(true);
            }
        }
    }

    /// <summary>
    /// Choosing a group always resets the variant to 0, while the variant handlers keep the current
    /// group.
    /// </summary>
    public void OnBtnHair0()
    {
        m_HaiaGroup = 0;
        m_HaiaSub = 0;
        SetHair();
    }

    public void OnBtnHair1()
    {
        m_HaiaGroup = 1;
        m_HaiaSub = 0;
        SetHair();
    }

    public void OnBtnHair2()
    {
        m_HaiaGroup = 2;
        m_HaiaSub = 0;
        SetHair();
    }

    public void OnBtnSubHair0()
    {
        m_HaiaSub = 0;
        SetHair();
    }

    public void OnBtnSubHair1()
    {
        m_HaiaSub = 1;
        SetHair();
    }

    public void OnBtnSubHair2()
    {
        m_HaiaSub = 2;
        SetHair();
    }

    /// <summary>
    /// Result of the name box; b false means cancel and does nothing. A name shorter than 2
    /// characters or one rejected by IsFilter shows an OK message and leaves the lock unset, so the
    /// player can try again.
    /// </summary>
    private void MsgBoxName(bool b, string Name)
    {
        if (b)
        {
            if (Name.Length < 2)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(263), EMSG_BOX_STYLE.OK, null, null);
                return;
            }

            if (Global.DataMgr.IsFilter(Name) == false)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(264), EMSG_BOX_STYLE.OK, null, null);
                return;
            }

            // The lock is set before sending, so repeated create clicks open no second prompt
            // while the request is pending.
            SetNetLock(true);
            // Gender is sent as a byte, so its enum value must fit in 0..255.
            Global.NetworkMgr.ReqCreateCharacter(Name, (ushort)m_Race, (ushort)m_Class, (byte)(int)m_Gender, m_Hair, m_Face);
        }
    }
}
