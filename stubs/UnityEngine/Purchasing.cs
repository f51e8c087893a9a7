// Stand-in for Unity IAP's UnityEngine.Purchasing namespace: only named by a using; nothing from it is called.
namespace UnityEngine.Purchasing { }
