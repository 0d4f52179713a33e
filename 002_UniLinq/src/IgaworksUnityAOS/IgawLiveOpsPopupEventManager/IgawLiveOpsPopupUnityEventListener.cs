/*
 * Internal popup callback contract: one call for a click, one for cancel.
 */
using UnityEngine;

namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
	interface IgawLiveOpsPopupUnityEventListener {
		void onPopupClick();
		void onCancelPopupBtnClick();
	}
}
