# The animator controller of the models shown on the boards (PlayerAniData.sDisplayControllerName); art is a blank placeholder.
asset: displaycontroller UnityEngine.RuntimeAnimatorController
