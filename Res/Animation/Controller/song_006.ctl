# The dance animator controller of song 6 (PlayerAni.LoadAnimatorCtrl, by the song's MusicResource): dance, miss and show time
# layers; art is a blank placeholder.
asset: song_006 UnityEngine.RuntimeAnimatorController
set: song_006 layers 3
