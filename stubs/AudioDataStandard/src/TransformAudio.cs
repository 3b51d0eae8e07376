// Stand-in for the office host's audiogram-record cipher (GAES.CALNet.NGC.Audiograma), which no registry serves: the host's cipher is not available here, so a stored record cannot be read.
using System;

namespace GAES.CALNet.NGC.Audiograma
{
    public static class TransformAudio
    {
        public static string DBDescifra(string data)
        {
            throw new NotSupportedException("The office host's audiogram cipher is not available.");
        }
    }
}
