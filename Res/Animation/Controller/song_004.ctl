# The dance animator controller of song 4 (PlayerAni.LoadAnimatorCtrl, by the song's MusicResource): dance, miss and show time
# layers; art is a blank placeholder.
asset: song_004 UnityEngine.RuntimeAnimatorController
set: song_004 layers 3
