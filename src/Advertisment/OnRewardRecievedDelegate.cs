namespace Advertisment
{
    public delegate void OnRewardRecievedDelegate(int amount, string tag);
}
