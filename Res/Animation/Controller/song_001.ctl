# The dance animator controller of song 1 (PlayerAni.LoadAnimatorCtrl, by the song's MusicResource): dance, miss and show time
# layers; art is a blank placeholder.
asset: song_001 UnityEngine.RuntimeAnimatorController
set: song_001 layers 3
