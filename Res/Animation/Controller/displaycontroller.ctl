# The dress-up state machine (PlayerAniData.LoadSingleDisplayAction); art is a blank placeholder.
asset: displaycontroller UnityEngine.RuntimeAnimatorController
