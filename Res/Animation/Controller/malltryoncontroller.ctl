# The animator controller of the models the mall tries clothes on (PlayerAniData.LoadMallTryOnController); art is a blank placeholder.
asset: malltryoncontroller UnityEngine.RuntimeAnimatorController
