/*
 * Builds the signed form bodies that the *Api classes post, and reads reserved status keys from
 * response Data. CreateParam returns a factory, and each run of that factory calls
 * CreateParamImpl. That method turns values into form fields and mirrors them in a dictionary,
 * adds _token and _os, then hashes the dictionary with CreateAuthedSign into _sign. The Data
 * extensions test underscore keys, and local settings can override the maintenance and
 * force-update checks.
 */
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ApiCommon
{
    private static MD5 md5 = MD5.Create();

    /// <summary>
    /// Args must alternate key and value. The form is built only when the returned delegate runs,
    /// so each run makes a fresh token and sees later changes to any passed list.
    /// </summary>
    public static Func<WWWForm> CreateParam(params object[] args)
    {
        if (args == null) args = new object[0];

        return () => CreateParamImpl(args);
    }

    private static WWWForm CreateParamImpl(params object[] args)
    {
        var form = new WWWForm();
        var param = new Dictionary<string, string>();
        // Steps two at a time, so an odd count throws at args[i + 1]. A null value, such as an
        // empty int?, is left out of both the form and the signature.
        for (int i = 0, ie = args.Length; i < ie; i+= 2) {
            var key = args[i] as string;
            var obj = args[i + 1];
            if (null == obj) {
                continue;
            }

            if (obj is bool) {
                var val = (bool)obj ? "1" : "0";
                param.Add(key, val);
                form.AddField(key, val);
            } else if (obj is Dictionary<string, string>) {
                var objdic = (Dictionary<string, string>)obj;
                foreach (var objKey in objdic.Keys) {
                    param.Add(objKey, objdic[objKey]);
                    form.AddField(objKey, objdic[objKey]);
                }
            } else {
                var type = obj.GetType();
                // A List<T> goes to the form as repeated key[] fields, but only its greatest
                // string in default string order is signed: [3, 12, 7] sorts to "12","3","7" and
                // signs "7".
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                    var list = (System.Collections.IList)obj;
                    string name = key + "[]";
                    var cands = new List<string>(list.Count);
                    foreach (var item in list) {
                        if (null == item) continue;
                        var cand = item.ToString();
                        form.AddField(name, cand);
                        cands.Add(cand);
                    }
                    if (cands.Count > 0) {
                        cands.Sort();
                        param.Add(key, cands.Last());
                    }
                } else {
                    var val = obj.ToString();
                    form.AddField(key, val);
                    param.Add(key, val);
                }
            }
        }

        {
            var token = CreateToken(args);
            form.AddField("_token", token);
            param.Add("_token", token);

            form.AddField("_os", ((int)User.AppOSType).ToString());
            param.Add("_os", ((int)User.AppOSType).ToString());

            // _token and _os are signed, but _sign itself is not; only five of the 32 hex
            // characters are sent.
            form.AddField("_sign", CreateAuthedSign(param).Substring(0, 5));
            return form;
        }
    }

    private static string CreateAuthedSign(Dictionary<string, string> parameters)
    {
        // Auth values replace same-named request keys and are only signed, not added to the form.
        foreach (var pair in WhCommon.AuthParam()) {
            if (parameters.ContainsKey(pair.Key)) {
                parameters[pair.Key] = pair.Value; // 上書き
            } else {
                parameters.Add(pair.Key, pair.Value);
            }
        }
        parameters.Add("-_-", "YOUR_SIGN_SALT");

        var toMD5 = new string[parameters.Count];
        var keys = parameters.Keys.ToList();
        // Ordinal order puts "-_-" before the underscore keys and those before lowercase names, so
        // keys -_-, _os, _token and amount give "-_-=…&_os=…&_token=…&amount=…" as the MD5 input.
        keys.Sort((s1, s2) => string.CompareOrdinal(s1, s2));   // 文字列でソートする
        var i = 0;
        foreach (var key in keys) {
            toMD5[i++] = string.Format("{0}={1}", key, parameters[key]);
        }

        if (Debug.isDebugBuild) Debug.Log(keys.Inspect());
        var md5hash = md5.ComputeHash(Encoding.UTF8.GetBytes(string.Join("&", toMD5)));
        var result = BitConverter.ToString(md5hash).ToLower().Replace("-", string.Empty);
        return result;
    }

    public static string CreateToken(object[] args) 
    {
        return (ModelLoader.LoadedVersions.GetHashCode() + ComputeHashFrom(args)).ToString();
    }

	private static int ComputeHashFrom(object[] obj)
	{
		var hash = (UInt64)0;
		// Each non-null element's hash is weighted by 1 + 2i (1, 3, 5, …) so that swapped values
		// change the sum, and a null adds its index. The 64-bit total is folded to 32 bits by XOR
		// of its halves.
		for (UInt32 i = 0; i < obj.Length; i++) {
			var o = obj[i];
			hash += null != o ? ((UInt64)o.GetHashCode() * (1 + (2 * i))) : i;
		}
		return (int)(hash ^ (hash >> 32));
	}

    public static bool HasError(this Data me)
    {
        // True only when _errors exists and its first element is non-null; an empty _errors counts
        // as no error.
        var errors = me["_errors"];
        return errors != null && errors.FirstOrDefault() != null;
    }

    public static List<string> Errors(this Data me)
    {
        var errors = me["_errors"];
        return errors.Select(a => a.ToString()).ToList();
    }

    public static bool HasMessage(this Data me)
    {
        var messages = me["_messages"];
        return messages != null && messages.FirstOrDefault() != null;
    }

    public static List<string> Messages(this Data me)
    {
        var messages = me["_messages"];
        return messages.Select(a => a.ToString()).ToList();
    }

    public static bool IsMaintenance(this Data me)
    {
        // The local forced flag wins over the response; otherwise any non-null _maintenance value
        // counts.
        if(LocalSetting.GetForceMaintenance())
        {
            return true;
        }

        var maintenances = me["_maintenance"];
        return maintenances != null;
    }

    public static bool IsForceUpdate(this Data me) 
    {
        // Ignoring store updates suppresses the flag whatever the response holds.
        if (LocalSetting.GetIgnoreUpdateToStore()) {
            return false;
        } else {
            var forceUpdate = me["_force_update"];
            return forceUpdate != null;
        }
    }

    public static bool IsReview(this Data me)
    {
        var review = me["_review"];
        return review != null && review.ToBool();
    }
}
