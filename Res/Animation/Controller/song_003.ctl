# The dance animator controller of song 3 (PlayerAni.LoadAnimatorCtrl, by the song's MusicResource): dance, miss and show time
# layers; art is a blank placeholder.
asset: song_003 UnityEngine.RuntimeAnimatorController
set: song_003 layers 3
