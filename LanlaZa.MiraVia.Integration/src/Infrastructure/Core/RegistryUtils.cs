using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Security;
using Microsoft.Win32;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Core
{
    /*
    Definition of registry keys as of today:

    [HKEY_CURRENT_USER\SOFTWARE\Pelbeno\PIC]
        "Port"=dword:0000cdf2
        "SelectedPrinterColor"=dword:ffc8c8c8
        "ValidPrinterColor"=dword:ffff6400
        "EmptyPrinterColor"=dword:ff646464
        "PreformAction"="OPEN"
        "ServerPort"=dword:0000ad18
        "Token"="SECRET_TOKEN"
        "DefaultLockedConfigs"=["PreFormServer_MacroStore5_GreyV5"]

    [HKEY_CURRENT_USER\SOFTWARE\Pelbeno\PIC\Configurations]
        "8b84bd49-e5ec-4a33-8b5b-c1da42f48767"="Some json`"
        "8b84bd49-e5ec-4a33-8b5b-c1da42f48768"="Some other json"

    [HKEY_CURRENT_USER\SOFTWARE\Pelbeno\PIC\DefaultPrinters]
        "Standard"="Serial3"

    */

    public enum RegistryBaseKey
    {
        LocalMachine = 0,
        CurrentUser = 1,
        ClassesRoot = 2
    }

    /// <summary>
    /// Every accessor swallows exceptions and reports failure as false, so callers fall back to
    /// defaults instead of handling registry errors.
    /// </summary>
    [SuppressMessage(
        "Critical Code Smell",
        "S2696:Instance members should not write to \"static\" fields",
        Justification = "Only writing fields from the same type")]
    public static class RegistryUtils
    {
        private const string PIC_ROOT_KEY = @"SOFTWARE\Pelbeno\PIC";


        /// <summary>
        /// Reads fall back to 0 when the value is missing or unreadable. Writes ignore the success
        /// result of the underlying set.
        /// </summary>
        public static ushort PICPort
        {
            // Defaults to 0, i.e. disabled
            get => TryGetPICPort(out ushort port) ? port : (ushort)0;
            set => TrySetPICPort(value);
        }

        public static ushort ServerPort
        {
            // 44388 is the fallback when ServerPort is absent or not numeric, for example when the
            // PIC key has just been created.
            get => TryGetServerPort(out ushort port) ? port : (ushort)44388;
            set => TrySetServerPort(value);
        }

        public static string AccessToken
        {
            // A missing token reads as an empty string, never null.
            get => TryGetAccessToken(out string? accessToken) ? accessToken : "";
            set => TrySetAccessToken(value);
        }

        public static List<(Guid id, string json)> ConfigurationJsons
        {
            // On failure this returns a fresh empty list. Editing the returned list does not write
            // back to the registry.
            get => TryGetConfigurationJsons(out List<(Guid id, string json)>? configurationJson)
                ? configurationJson!
                : new List<(Guid id, string json)>();
            // The stored list is replaced: values not in the new list are deleted, and each json
            // keeps its id.
            set
            {
                TryDeleteRegistrySubValues(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations");
                TrySetRegistryArray(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations", value.ToDictionary(v => v.id.ToString(), v => v.json));
            }
        }

        public static PreFormAction PreformAction
        {
            get => TryGetPreformAction(out PreFormAction action) ? action : PreFormAction.OpenPreform;
            set => TrySetPreformAction(value);
        }

        public static ReadOnlyCollection<string> DefaultLockedPresets
        {
            // If the value is missing or is not a multi-string, this returns an empty read-only
            // collection.
            get => TryGetDefaultLockedConfigs(out string[]? configNames)
                ? configNames.AsReadOnly()
                : ReadOnlyCollection<string>.Empty;
            set => TrySetDefaultLockedConfigs(value.ToList());
        }

        /// <summary>
        /// <para>
        /// Tries to reads a value from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to read.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains the value of the specified Windows Registry subkey;
        /// otherwise, <see langword="null"/>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetRegistryValue(RegistryBaseKey baseKey, string registryRoot, string key, [NotNullWhen(true)] out object? value)
        {

            // The out value stays null on every failure path, including exceptions thrown while
            // opening the key.
            value = null;
            try
            {
                RegistryKey? registryKey = GetRegistryKey(baseKey, registryRoot);
                if (registryKey is null)
                    return false;

                object? val = registryKey.GetValue(key);
                // The key is closed before the null check, so it is released even when the value
                // is absent.
                registryKey.Close();

                if (val is null)
                    return false;

                value = val;
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to reads a values from a Windows Registry key.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains all the values of the Registry key;
        /// otherwise, <see langword="null"/>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetRegistrySubValues(RegistryBaseKey baseKey, string registryRoot, out Dictionary<string, object>? value)
        {
            // The value is null whenever false is returned.
            value = null;
            try
            {
                RegistryKey? registryKey = GetRegistryKey(baseKey, registryRoot);

                if (registryKey is null)
                    return false;
                string[] keys = registryKey.GetValueNames();
                var output = new Dictionary<string, object>();

                foreach (string key in keys)
                {
                    object? val = registryKey.GetValue(key);
                    // A single value that cannot be read fails the whole read, and the key is left
                    // unclosed on that path.
                    if (val is null)
                        return false;

                    output.Add(key, val);
                }

                registryKey.Close();

                value = output;
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to reads a value as a 32-bit integer from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to read.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains the value of the specified Windows Registry subkey as a 32-bit integer;
        /// otherwise, <c>0</c>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetValue(RegistryBaseKey baseKey, string registryRoot, string key, out int value)
        {
            value = default;
            if (TryGetRegistryValue(baseKey, registryRoot, key, out object? val))
            {
                try
                {
                    // The value goes through a string, so both DWORD values and numeric REG_SZ
                    // text parse. Non-numeric text or an overflow returns false.
                    value = val is null ? 0 : Convert.ToInt32(Convert.ToString(val));
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }


        /// <summary>
        /// <para>
        /// Tries to reads a value as a unsigned 16-bit integer from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to read.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains the value of the specified Windows Registry subkey as a unsigned 16-bit integer;
        /// otherwise, <c>0</c>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetValue(RegistryBaseKey baseKey, string registryRoot, string key, out ushort value)
        {
            // The int is truncated to 16 bits, not range-checked. For example, 70000 becomes 4464
            // and still reports success.
            bool result = TryGetValue(baseKey, registryRoot, key, out int val);
            // On failure val is 0, so value is 0 too.
            value = (ushort)val;
            return result;
        }

        /// <summary>
        /// <para>
        /// Tries to reads a value as string from Windows Registry.
        /// </para>
        /// </summary>
        /// <remarks>
        /// Internally <see cref="Convert.ToString(object?)"/> is used to convert the value to a string.
        /// </remarks>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to read.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains the value of the specified Windows Registry subkey as a string;
        /// otherwise, <see langword="null"/>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetValue(RegistryBaseKey baseKey, string registryRoot, string key, [NotNullWhen(true)] out string? value)
        {
            value = null;
            if (TryGetRegistryValue(baseKey, registryRoot, key, out object? val))
            {
                try
                {
                    // A value that formats to null becomes an empty string, so success always
                    // yields a non-null string.
                    value = Convert.ToString(val) ?? "";
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to reads a value as a boolean from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to read.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains the value of the specified Windows Registry subkey as a boolean;
        /// otherwise, <see langword="false"/>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetValue(RegistryBaseKey baseKey, string registryRoot, string key, out bool value)
        {
            value = default;
            if (TryGetRegistryValue(baseKey, registryRoot, key, out object? val))
            {
                try
                {
                    // Only the text "True" or "False", in any case, parses. A DWORD such as 1
                    // fails the conversion and returns false.
                    value = val is not null && Convert.ToBoolean(Convert.ToString(val));
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to reads a value as a string array from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to read from.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to read.
        /// </param>
        /// <param name="value">
        /// When this method returns, when <see langword="true"/> is returned, contains the value of the specified Windows Registry subkey
        /// as a string array; otherwise, <see langword="null"/>.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryGetValue(RegistryBaseKey baseKey, string registryRoot, string key, [NotNullWhen(true)] out string[]? value)
        {
            value = null;
            if (TryGetRegistryValue(baseKey, registryRoot, key, out object? val))
            {
                try
                {
                    // This succeeds only for REG_MULTI_SZ values. Any other type throws on the
                    // cast and returns false.
                    value = (string[])val;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to write a value to Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to write to.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to write.
        /// </param>
        /// <param name="value">
        /// Value to write to the Registry.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TrySetRegistryValue(RegistryBaseKey baseKey, string registryRoot, string key, object value)
        {
            try
            {
                RegistryKey? registryKey = GetRegistryKey(baseKey, registryRoot);
                if (registryKey is null)
                    return false;

                try
                {
                    // SetValue picks the registry type from the runtime type. An int is stored as
                    // a DWORD, while a ushort or a string array is stored as a string or a
                    // multi-string.
                    registryKey.SetValue(key, value);
                    // The key stays unclosed when SetValue throws.
                    registryKey.Close();

                    return true;
                }
                catch (Exception)
                {
                }


            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to write multiple values to Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to write to.
        /// </param>
        /// <param name="entries">
        /// <see cref="Dictionary{TKey,TValue}"/> containing Registry sub-key and value.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TrySetRegistryArray(RegistryBaseKey baseKey, string registryRoot, Dictionary<string, string> entries)
        {
            try
            {
                RegistryKey? registryKey = GetRegistryKey(baseKey, registryRoot);
                if (registryKey is null)
                    return false;
                try
                {
                    // Entries are written one by one with no rollback. A failure partway through
                    // leaves the earlier entries stored and returns false.
                    foreach (KeyValuePair<string, string> kvp in entries)
                    {
                        registryKey.SetValue(kvp.Key, kvp.Value);
                    }

                    registryKey.Close();

                    return true;
                }
                catch (Exception)
                {
                }


            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to delete a value from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to write to.
        /// </param>
        /// <param name="key">
        /// Registry subkey whose value to delete.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryDeleteRegistryValue(RegistryBaseKey baseKey, string registryRoot, string key)
        {
            try
            {
                RegistryKey? registryKey = GetRegistryKey(baseKey, registryRoot);
                if (registryKey is null)
                    return false;

                try
                {
                    // DeleteValue throws when the name is absent, so deleting a missing value
                    // returns false.
                    registryKey.DeleteValue(key);
                    registryKey.Close();

                    return true;
                }
                catch (Exception)
                {
                }


            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// <para>
        /// Tries to delete all subvalues from Windows Registry.
        /// </para>
        /// </summary>
        /// <param name="baseKey">
        /// The registry base key to use when reading the registry value.
        /// </param>
        /// <param name="registryRoot">
        /// Registry key to write to.
        /// </param>
        /// <returns>
        /// If the read was successful, <see langword="true"/> is returned; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool TryDeleteRegistrySubValues(RegistryBaseKey baseKey, string registryRoot)
        {
            try
            {
                RegistryKey? registryKey = GetRegistryKey(baseKey, registryRoot);
                if (registryKey is null)
                    return false;

                try
                {
                    // GetValueNames returns a snapshot array, so deleting values inside the loop
                    // does not disturb the enumeration.
                    foreach (string valueName in registryKey.GetValueNames())
                    {
                        registryKey.DeleteValue(valueName);
                    }

                    registryKey.Close();

                    return true;
                }
                catch (Exception)
                {
                }


            }
            catch (Exception)
            {
            }

            return false;
        }

        public static bool TryGetPICPort(out ushort port)
        {
            return TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "Port", out port);
        }

        private static bool TryGetColor(string registryKey, out byte r, out byte g, out byte b, out byte a)
        {
            r = 0;
            g = 0;
            b = 0;
            a = 0;
            if (!TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, registryKey, out int value))
                return false;

            // The colour is packed as ARGB in one DWORD. For example, 0xFFFF6400 gives a=255,
            // r=255, g=100, b=0.
            a = (byte)((value & 0xFF000000) >> 24);
            // Masking a negative int with a uint constant widens both to long, so the top bit does
            // not smear into the other channels.
            r = (byte)((value & 0x00FF0000) >> 16);
            g = (byte)((value & 0x0000FF00) >> 8);
            b = (byte)(value & 0x000000FF);

            return true;
        }

        public static bool TryGetSelectedPrinterColor(out byte r, out byte g, out byte b, out byte a)
        {
            return TryGetColor("SelectedPrinterColor", out r, out g, out b, out a);
        }

        public static bool TryGetValidPrinterColor(out byte r, out byte g, out byte b, out byte a)
        {
            return TryGetColor("ValidPrinterColor", out r, out g, out b, out a);
        }

        public static bool TryGetEmptyPrinterColor(out byte r, out byte g, out byte b, out byte a)
        {
            return TryGetColor("EmptyPrinterColor", out r, out g, out b, out a);
        }

        /// <summary>
        /// The stored text is matched without regard to case. Unknown text returns false with
        /// OpenPreform as the out value.
        /// </summary>
        public static bool TryGetPreformAction(out PreFormAction preformAction)
        {
            preformAction = PreFormAction.OpenPreform;
            if (!TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "PreformAction", out string? value))
                return false;

            // The strings here must match the ones written by TrySetPreformAction.
            switch (value?.ToUpper())
            {
                case "OPEN":
                    preformAction = PreFormAction.OpenPreform;
                    break;
                case "PRINT":
                    preformAction = PreFormAction.PrintFile;
                    break;
                case "OPEN_PRINT":
                    preformAction = PreFormAction.OpenAndPrint;
                    break;
                default:
                    return false;
            }

            return true;
        }

        public static bool TryGetServerPort(out ushort port)
        {
            return TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "ServerPort", out port);
        }

        public static bool TryGetAccessToken([NotNullWhen(true)] out string? accessToken)
        {
            return TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "Token", out accessToken);
        }

        public static bool TryGetConfigurationJsons([NotNullWhen(true)] out List<(Guid id, string json)>? configurationJson)
        {
            // The subkey is created when it is absent, so a first run gives success with an empty
            // list.
            bool result = TryGetRegistrySubValues(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations", out Dictionary<string, object>? value);

            configurationJson = value?
                                    .Select(sk => (Guid.Parse(sk.Key), sk.Value.ToString() ?? ""))
                                    .ToList()
                                ?? new List<(Guid id, string json)>();
            return result;
        }

        public static bool TryGetDefaultLockedConfigs([NotNullWhen(true)] out string[]? defaultLockedConfigs)
        {
            return TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "DefaultLockedConfigs", out defaultLockedConfigs);
        }

        #nullable disable
        public static bool TryGetLocalAccessToken([NotNullWhen(true)] out SecureString accessToken)
        {
            accessToken = null;
            if (!TryGetValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "Token", out string token))
                return false;
            // A blank stored token counts as no token.
            if (string.IsNullOrWhiteSpace(token))
                return false;

            // NetworkCredential is used only to turn the plain string into a SecureString.
            var networkCredential = new NetworkCredential("", token);
            accessToken = networkCredential.SecurePassword;
            return true;
        }

        public static bool TryGetDefaultPrinters([NotNullWhen(true)] out Dictionary<string, string> defaultPrintersPerType)
        {
            bool success = TryGetRegistrySubValues(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\DefaultPrinters", out Dictionary<string, object> value);

            // The dictionary is non-null even when the read fails.
            defaultPrintersPerType = value?.Where(s => s.Value is not null).ToDictionary(k => k.Key, v => v.Value.ToString())
                                   ?? new Dictionary<string, string>();

            return success;
        }
        #nullable restore


        public static bool TrySetPICPort(ushort port)
        {

            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "Port", port);
        }

        private static bool TrySetColor(string registryKey, byte r, byte g, byte b, byte a)
        {
            // This is the inverse of TryGetColor's unpacking. With a at or above 128 the int goes
            // negative, which still stores the same DWORD bits.
            int value = (a << 24) | (r << 16) | (g << 8) | b;
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, registryKey, value);
        }

        public static bool TrySetSelectedPrinterColor(byte r, byte g, byte b, byte a)
        {
            return TrySetColor("SelectedPrinterColor", r, g, b, a);
        }

        public static bool TrySetValidPrinterColor(byte r, byte g, byte b, byte a)
        {
            return TrySetColor("ValidPrinterColor", r, g, b, a);
        }

        public static bool TrySetEmptyPrinterColor(byte r, byte g, byte b, byte a)
        {
            return TrySetColor("EmptyPrinterColor", r, g, b, a);
        }

        public static bool TrySetPreformAction(PreFormAction preformAction)
        {
            string? preformString;
            switch (preformAction)
            {
                case PreFormAction.OpenPreform:
                    preformString = "OPEN";
                    break;
                case PreFormAction.PrintFile:
                    preformString = "PRINT";
                    break;
                case PreFormAction.OpenAndPrint:
                    preformString = "OPEN_PRINT";
                    break;
                default:
                    return false;
            }

            // The strings must match the ones TryGetPreformAction parses. An enum value outside
            // these cases is never stored.
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "PreformAction", preformString);
        }

        public static bool TrySetServerPort(ushort port)
        {
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "ServerPort", port);
        }

        public static bool TrySetAccessToken(string accessToken)
        {
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "Token", accessToken);
        }

        public static bool TrySetConfigurationsJsons(List<string> configurationJsons)
        {
            // New Guids are issued for every json and existing values are not deleted first, so
            // calling this adds entries rather than replacing them.
            return TrySetRegistryArray(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations", configurationJsons.ToDictionary(k => Guid.NewGuid().ToString(), v => v));
        }

        public static bool TryAddConfigurationJson(string configurationJson, Guid? guid = null)
        {
            // Without a guid, every call creates a separate entry. Passing an existing guid
            // overwrites that entry instead.
            guid ??= Guid.NewGuid();
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations", guid.Value.ToString(), configurationJson);
        }
        public static bool TrySetConfigurationJson(Guid configId, string configurationJson)
        {
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations", configId.ToString(), configurationJson);
        }

        public static bool TrySetDefaultLockedConfigs(List<string> defaultLockedConfigs)
        {
            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "DefaultLockedConfigs", defaultLockedConfigs.ToArray());
        }

        public static bool TrySetLockedConfigurationDefault(string configName, bool isDefault)
        {
            // A failed read is treated as an empty list, so any existing value may be overwritten.
            TryGetDefaultLockedConfigs(out string[]? configs);
            var lockedConfigNames = configs?.ToList() ?? new List<string>();
            // This returns early when the name's presence already matches the requested state,
            // which also avoids adding duplicates.
            if (lockedConfigNames.Contains(configName) == isDefault)
                return true; // Nothing to do
            if (isDefault)
                lockedConfigNames.Add(configName);
            else
                lockedConfigNames.Remove(configName);
            return TrySetDefaultLockedConfigs(lockedConfigNames);
        }


        #nullable disable
        public static bool TrySetLocalAccessToken(SecureString accessToken)
        {
            var networkCredential = new NetworkCredential(string.Empty, accessToken);
            var accessString = networkCredential.Password;
            // A blank token is refused and not stored, so this cannot clear the stored token.
            if (string.IsNullOrWhiteSpace(accessString))
                return false;

            return TrySetRegistryValue(RegistryBaseKey.CurrentUser, PIC_ROOT_KEY, "Token", accessString);
        }

        public static bool TrySetDefaultPrinters(Dictionary<string, string> defaultPrintersPerType)
        {
            // Entries are merged into the existing ones. Call TryDeleteDefaultPrinters first to
            // replace the whole set.
            return TrySetRegistryArray(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\DefaultPrinters", defaultPrintersPerType);
        }
        #nullable restore


        public static bool TryDeleteConfiguration(Guid configurationId)
        {
            return TryDeleteRegistryValue(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\Configurations", configurationId.ToString());
        }

        public static bool TryDeleteDefaultPrinters()
        {
            return TryDeleteRegistrySubValues(RegistryBaseKey.CurrentUser, @"SOFTWARE\Pelbeno\PIC\DefaultPrinters");
        }

        [SuppressMessage("Style", "IDE0072:Add missing cases", Justification = "Complete switch is not applicable")]
        private static RegistryKey? GetRegistryKey(RegistryBaseKey baseKey, string registryRoot)
        {
            // CurrentUser opens the key writable and creates it when absent. The other roots open
            // read-only and return null when absent, so writes there fail.
            return baseKey switch
            {
                RegistryBaseKey.LocalMachine => Registry.LocalMachine.OpenSubKey(registryRoot, false),
                RegistryBaseKey.CurrentUser => Registry.CurrentUser.CreateSubKey(registryRoot), // It's not equivalent to OpenSubKey
                RegistryBaseKey.ClassesRoot => Registry.ClassesRoot.OpenSubKey(registryRoot, false),
                _ => throw new InvalidOperationException($"parameter {nameof(baseKey)} must be a valid value")
            };
        }
    }
}
