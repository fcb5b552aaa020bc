/*
 * Turns a user formula into expression text in two passes: ConvertParam puts each "#name"
 * parameter's value in its place, then FormulaConversion rewrites keywords and "#" functions
 * through the GetCalculatorStr table. Both passes read the static lists, so whatever those lists
 * hold when Cal runs decides the result for every instance. Cal is the entry point and keeps that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorFunction : Singleton<CalculatorFunction>
{
    /// <summary>
    /// Keywords that FormulaConversion looks for, applied in list order; each rewrite sees the text
    /// left by the one before it.
    /// </summary>
    public static List<string> replaceStrList = new List<string>();
    public static List<CalculatorParamData> CalculatorParamDataList = new List<CalculatorParamData>();
    public class CalculatorParamData
    {
        public string type;
        public string value;
        public string name;
    }
    /// <summary>
    /// Null or empty input returns a fixed message text instead of a formula, so the caller gets a
    /// string either way.
    /// </summary>
    public string Cal(string text) {
        if (string.IsNullOrEmpty(text))
        {
            return "输入为空";
        }

        // Parameters go first, so a parameter whose name matches a function, such as one named
        // floor, replaces "#floor" before FormulaConversion can turn it into Mathf.Floor.
        string convertStr = ConvertParam(text);
        convertStr = FormulaConversion(convertStr);
        return convertStr;
    }
    /// <summary>
    /// Puts plain text in place of every "#name": numbers go in as they are and strings are wrapped
    /// in single quotes. With width as float 2.5 and label as string abc, "#width*2+#label" becomes
    /// "2.5*2+'abc'". Entries of any other type are skipped, and a name that isn't in the text
    /// changes nothing.
    /// </summary>
    public string ConvertParam(string str)
    {
        for (int i = 0; i < CalculatorParamDataList.Count; i++)
        {
            CalculatorParamData data = CalculatorParamDataList[i];
            switch (data.type)
            {
                case "float":
                case "int":
                    str = str.Replace("#" + data.name, data.value);
                    break;
                case "string":
                    str = str.Replace("#" + data.name, "'" + data.value + "'");
                    break;
            }
        }
        return str;
    }
    /// <summary>
    /// Replaces every entry of replaceStrList in order, only where no letter touches it, so "or"
    /// leaves "#floor" whole. An entry absent from GetCalculatorStr maps to itself and leaves the
    /// text unchanged.
    /// </summary>
    public string FormulaConversion(string str)
    {
        for (int i = 0; i < replaceStrList.Count; i++)
        {
            str = Regex.Replace(str, "(?<![A-Za-z])" + Regex.Escape(replaceStrList[i]) + "(?![A-Za-z])", GetCalculatorStr(replaceStrList[i]));
        }
        return str;
    }
    /// <summary>
    /// Looks up the replacement for one keyword; both casings of AND and OR give the logical
    /// operators, so "or" gives "||" and "#sqrt" gives "Mathf.Sqrt". The listed operators, and any
    /// name not listed, come back unchanged.
    /// </summary>
    public string GetCalculatorStr(string name)
    {
        string str = name;
        switch (name)
        {
            case "AND":
            case "and":
                str = "&&";
                break;
            case "OR":
            case "or":
                str = "||";
                break;
            case "#abs":
                str = "Mathf.Abs";
                break;
            case "#sin":
                str = "Mathf.Sin";
                break;
            case "#cos":
                str = "Mathf.Cos";
                break;
            case "#tan":
                str = "Mathf.Tan";
                break;
            case "#asin":
                str = "Mathf.Asin";
                break;
            case "#acos":
                str = "Mathf.Acos";
                break;
            case "#atan":
                str = "Mathf.Atan";
                break;
            case "#ceil":
                str = "Mathf.Ceil";
                break;
            case "#floor":
                str = "Mathf.Floor";
                break;
            case "#round":
                str = "Mathf.Round";
                break;
            case "#min":
                str = "Mathf.Min";
                break;
            case "#max":
                str = "Mathf.Max";
                break;
            case "#sqrt":
                str = "Mathf.Sqrt";
                break;
            case "#toRadians":
                str = "&&";
                break;
            case "#toDegrees":
                str = "&&";
                break;
            case "#average":
                str = "Mathf.Average";
                break;
            case "#mid":
                str = "Mathf.Mid";
                break;
            case "#rad":
                str = "&&";
                break;
            case "#boolAt":
                str = "&&";
                break;
            case "#left":
                str = "&&";
                break;
            case "#right":
                str = "&&";
                break;
            case "#strToNum":
                str = "&&";
                break;
            case "#isValue":
                str = "&&";
                break;
            case "#statusSum":
                str = "&&";
                break;
            case "==":
            case "!=":
            case "?:":
            case "+":
            case "-":
            case "*":
            case "/":
            case "^":
            case "%":
                break;
        }
        return str;
    }
}
