# The mall try-on animator controller (PlayerAniData.LoadMallTryOnController, the guild mall's model); art is a blank placeholder.
asset: malltryoncontroller UnityEngine.RuntimeAnimatorController
