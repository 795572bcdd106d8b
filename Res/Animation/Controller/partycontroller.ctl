# The animator controller of the party scene's players and its chef (PartyLogic: "PartyController"); art is a blank placeholder.
asset: partycontroller UnityEngine.RuntimeAnimatorController
