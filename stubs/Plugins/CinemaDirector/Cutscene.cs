// Stand-in for Cinema Director's Cutscene: it has no tracks; Play runs it for Duration seconds of frames, then it stops.
// Stopping a playing cutscene (at its end or by Stop) raises CutsceneFinished, as Cinema Director does.
using System;
using System.Collections;
using UnityEngine;

namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public class CutsceneEventArgs : EventArgs
    {
    }

    public class Cutscene : MonoBehaviour
    {
        public float Duration = 30f;

        public event CutsceneHandler CutsceneFinished;

        bool playing;

        public void Play()
        {
            if (playing)
                return;
            playing = true;
            StartCoroutine(PlayRoutine());
        }

        public void Stop()
        {
            if (!playing)
                return;
            StopAllCoroutines();
            Finish();
        }

        IEnumerator PlayRoutine()
        {
            yield return new WaitForSeconds(Duration);
            Finish();
        }

        void Finish()
        {
            playing = false;
            if (CutsceneFinished != null)
                CutsceneFinished(this, new CutsceneEventArgs());
        }
    }
}
