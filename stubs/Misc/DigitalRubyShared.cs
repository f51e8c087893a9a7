// Stand-in for the DigitalRubyShared namespace (a touch-gesture library): only named by a using, nothing from it is used.
namespace DigitalRubyShared { }
