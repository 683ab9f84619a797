/// <summary>
/// One typing question as the play screens ask it: up to three sentences (value1-3) with what is
/// typed for each (sub1-3).
/// </summary>
public class BasePlayBean {
	public string value1;
	public string value2;
	public string value3;
	public string sub1;
	public string sub2;
	public string sub3;
}
