using System;

namespace Advertisment
{
    public interface IAskForConsent
    {
        bool ConsentExists { get; }

        event Action<bool> OnConsentAnswer;

        void Ask();
    }
}
