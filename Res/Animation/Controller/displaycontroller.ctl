# The display state machine the model views play (PlayerAniData.sDisplayControllerName); a blank placeholder.
asset: displaycontroller UnityEngine.RuntimeAnimatorController
