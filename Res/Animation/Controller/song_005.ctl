# The dance animator controller of song 5 (PlayerAni.LoadAnimatorCtrl, by the song's MusicResource): dance, miss and show time
# layers; art is a blank placeholder.
asset: song_005 UnityEngine.RuntimeAnimatorController
set: song_005 layers 3
