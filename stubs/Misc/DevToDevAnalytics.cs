// Stand-in for the DevToDev analytics SDK namespace: only named by a using, nothing from it is used.
namespace DevToDev.Analytics { }
