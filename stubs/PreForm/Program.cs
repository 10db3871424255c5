// Stand-in for the PreForm desktop app, a host program that can't be had here and is not rebuilt.
// The tray program starts PreForm.exe from the install folder that the registry names, with the
// exported .form file; this stand-in records the file it was asked to open, one line a start, in
// PreForm.opened.txt beside it, and exits.
namespace PreForm;

internal static class Program
{
    private static void Main(string[] args)
    {
        var record = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PreForm.opened.txt");
        File.AppendAllText(record, string.Join(" ", args) + Environment.NewLine);
    }
}
