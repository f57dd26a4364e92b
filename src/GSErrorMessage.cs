/// <summary>
/// A GenericMessage that differs only in using the "ErrorMessageInner" screen.
/// </summary>
public class GSErrorMessage : GenericMessage
{
	protected override string m_ScreenName
	{
		get
		{
			return "ErrorMessageInner";
		}
	}
}
