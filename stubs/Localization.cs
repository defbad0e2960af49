// Stand-in for the I2 Localization asset: Localize keeps the term it is given and LocalizedString is a
// term. No translations ship here, so texts stay as the scripts set them.
namespace I2.Loc
{
    using System;
    using UnityEngine;

    public sealed class Localize : MonoBehaviour
    {
        public string Term;

        public void SetTerm(string primary) => Term = primary;
    }

    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s) => s.mTerm;
        public static implicit operator LocalizedString(string term) => new LocalizedString { mTerm = term };

        public override string ToString() => mTerm;
    }
}
