/*
 * Sets the wound page's state from a patient and wound record, copying IDs and descriptions when a
 * wound is given, then runs shared UI setup and stores the wound name and type.
 */
using System;
using Xamarin.Forms;
using belroRel.Pages;
using beldeLin.Controls.lanlaLioDataEntities;
using Xamarin.Forms.Xaml;

namespace belroRel
{
	public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
	{
        private void SetUIForWATypes(beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo _patientItem, beldeLin.Controls.iOnHealingDataEntities.GetWound _assessments, string _therapyStatus,string woundName,string woundType,string woundTypeCodeText, bool _NavigateAwayParent = false, bool Linked = true)
        {            
            NavigateAwayParent = _NavigateAwayParent;
            // With a null wound, SolreVexWoundId and the other fields keep their earlier values.
            if (_assessments != null)
            {
                assessments = _assessments;
                SolreVexPatientProfileId = _patientItem.PatientID;
                SolreVexWoundId = Convert.ToInt32(_assessments.waWoundID);
                woundTypeDesc = _assessments.waWoundTypeDescription;
                woundLocationDesc = _assessments.waWoundLocationDescription;
            }
            // A wound ID of 0 marks a new wound.
            IsNewWound = SolreVexWoundId == 0;
            TherapyStatus = _therapyStatus;
            SetCommonUIForWATypes();
            // These are assigned only after SetCommonUIForWATypes has run.
            wound_Name = woundName;
            wound_Type = woundType; 
        }
		
	}
}
