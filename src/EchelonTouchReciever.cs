using System;
using UnityEngine;
    
    [RequireComponent(typeof(EchelonView))]
	public class EchelonTouchReciever : TouchReciever {
		private EchelonView _echelon;
        public Action<EchelonView> OnClick;

		public void Awake() {
			_echelon = GetComponent<EchelonView>();
		}
		
		/// <summary>
		/// In campaign 1, tutorial steps 5 and 6 clear the tutorial objects before the click is
		/// forwarded; at step 5 the tutorial also moves on to its next step.
		/// </summary>
		public override void OnClicked() {
		    if (MenuLoader.CampaignIndex == 1)
		    {
		        if (GlobalTutorial.tutorialcount == 5)
		        {
		            TutoralObject.DestroyObjects(true);
		        }
                if (GlobalTutorial.tutorialcount == 6)
                {
                    TutoralObject.DestroyObjects();
                }
		    }
			if (OnClick != null) {
				OnClick(_echelon);
			}
		}

		public override void OnLongClick() {
			
		}

		public override void OnPoolInitialization() {
			
		}

		public override void OnPoolActivation() {
			_echelon = GetComponent<EchelonView>();
		}

		public override void OnPoolDeactivation() {
			// OnPoolActivation fills this again.
			_echelon = null;
		}
	}
