using UnityEngine;

// The "audio" window of the computer's OS: a plain window (ComputerOS opens and closes it)
public class OSWindowAudio : OSWindow {

    public OSWindowAudio() : base() {

    }
}
