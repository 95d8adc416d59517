/// <summary>
/// Lets a type load its data from string arguments.
/// </summary>
public interface IDTOLoader {
	void LoadDTO (string []args);
}
