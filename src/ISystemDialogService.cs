/// <summary>
/// Shows a MobileSystemDialog; InternetConnection uses it for its offline alert.
/// </summary>
public interface ISystemDialogService
{
    void Show(MobileSystemDialog dialog);
}
