// Opens the default camera, or the capture file at the path given as the argument, and reads one touch.
using System;

using Zensalix.Xna.Input;

unsafe
{
    using (Ftir ftir = Ftir.FromCapture(args.Length > 0 ? args[0] : null))
    {
        ftir.Start();
        ETEvent native = new ETEvent { type = 1, x = 320.0f, y = 240.0f, mass = 12.5f, session_id = 7 };
        FtirEvent touch = FtirEvent.FromNative(&native);
        Console.WriteLine("Press={0} Release={1} Position={2} Mass={3} SessionId={4}",
            touch.Press, touch.Release, touch.Position, touch.Mass, touch.SessionId);
        ftir.Stop();
    }
}
