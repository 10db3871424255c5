/*
 * Deletes a registry key tree for a test, after saving it as nested Node objects. Dispose deletes
 * whatever the test wrote there, then rebuilds the saved values, with their kinds, and the saved
 * subkeys. If the key did not exist at first, it stays deleted after dispose. The default path is
 * the PIC key under the given root.
 */
using Microsoft.Win32;

namespace LanlaZa.MiraVia.Tests;

/// <summary>
/// Empties a registry key for a test and puts back what it held, values and subkeys, on dispose.
/// Under Mono the registry is a folder of files under $HOME/.mono.
/// </summary>
public sealed class RegistrySnapshot : IDisposable
{
    public const string PicKey = @"SOFTWARE\Pelbeno\PIC";

    private readonly RegistryKey _root;
    private readonly string _path;
    private readonly Node? _saved;

    public RegistrySnapshot(RegistryKey root, string path = PicKey)
    {
        _root = root;
        _path = path;
        using (var key = root.OpenSubKey(path))
        {
            // A missing key is saved as null, and Dispose then restores nothing.
            _saved = key == null ? null : Save(key);
        }

        // Passing false means a missing key does not throw.
        root.DeleteSubKeyTree(path, false);
    }

    public void Dispose()
    {
        // Anything the test created under the path is removed before the saved tree is written
        // back.
        _root.DeleteSubKeyTree(_path, false);
        if (_saved != null)
        {
            using var key = _root.CreateSubKey(_path);
            Restore(key, _saved);
        }
    }

    /// <summary>
    /// Saves each value with its kind, then recurses into each subkey, so the whole tree is copied
    /// depth first.
    /// </summary>
    private static Node Save(RegistryKey key) => new(
        key.GetValueNames().Select(n => (n, key.GetValue(n), key.GetValueKind(n))).ToList(),
        key.GetSubKeyNames().Select(n =>
        {
            using var sub = key.OpenSubKey(n);
            return (n, Save(sub));
        }).ToList());

    private static void Restore(RegistryKey key, Node node)
    {
        foreach (var (name, value, kind) in node.Values)
        {
            // Passing the saved kind keeps the original type of the value, such as DWord or
            // String.
            key.SetValue(name, value, kind);
        }

        foreach (var (name, child) in node.Children)
        {
            using var sub = key.CreateSubKey(name);
            Restore(sub, child);
        }
    }

    private sealed class Node(List<(string Name, object Value, RegistryValueKind Kind)> values, List<(string Name, Node Child)> children)
    {
        public List<(string Name, object Value, RegistryValueKind Kind)> Values { get; } = values;

        public List<(string Name, Node Child)> Children { get; } = children;
    }
}
