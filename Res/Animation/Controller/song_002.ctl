# The dance animator controller of song 2 (PlayerAni.LoadAnimatorCtrl, by the song's MusicResource): dance, miss and show time
# layers; art is a blank placeholder.
asset: song_002 UnityEngine.RuntimeAnimatorController
set: song_002 layers 3
