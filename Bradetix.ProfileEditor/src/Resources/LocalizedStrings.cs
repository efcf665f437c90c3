namespace Bradetix.ProfileEditor.Resources
{
  /// <summary>
  /// Provides access to string resources.
  /// </summary>
  public class LocalizedStrings
  {
    /// <summary>
    /// One Strings object, shared by every LocalizedStrings instance that returns it.
    /// </summary>
    private static Strings m_strings = new Strings();
    public Strings Strings { get { return m_strings; } }
  }
}
