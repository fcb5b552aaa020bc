/*
 * Builds one node-graph text per material from lists of property records keyed by id, downloading
 * a few textures on the way. JoinNodes creates a CalNodeData iterator for each material and steps
 * it by hand, turning every step into a WaitForEndOfFrame and reading the finished graph from the
 * iterator's Current. CalNodeData walks the material's properties through a two-level switch on
 * property id and item id. It hands each matched item to CalItemDataBase, which picks out a
 * texture URL, color or value by runtime type and logs it, and for three id pairs it steps a
 * DownTextures loader and saves the result through SaveModelTex. A fresh Property object collects
 * the downloaded maps and saved paths for one material, and the graph splices the saved diffuse
 * path into a fixed template.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;



/// <summary>
/// Turns material property lists into node-graph strings. Its methods are iterators driven as
/// coroutines, and they hand back results as their last yielded value rather than through a return.
/// </summary>
public class RenderMatPropertyManager
{
    /// <summary>
    /// Gates the Debug.Log calls in CalItemDataBase. It starts true and nothing in this class
    /// changes it, so every recognized item is logged.
    /// </summary>
    bool logItems = true;

    /// <summary>
    /// Coroutine that builds one node-graph string per material. It yields WaitForEndOfFrame while
    /// working, and its last yielded value is the string[] of graphs, or null when properties is
    /// null.
    /// </summary>
    public IEnumerator JoinNodes(MatPropertys[] properties)
    {
        // An empty but non-null array passes this check and skips the loop. It then yields an
        // empty string[] in a single step, without waiting a frame.
        if (properties == null)
        {
            // A null array yields one null and stops, so the last value a caller sees is null
            // instead of a string[].
            yield return null;
            // Ending here matters. Without yield break, control would fall through to
            // properties.Length and throw a NullReferenceException on the next MoveNext. After it,
            // MoveNext returns false and Current stays on the null just yielded.
            yield break;
        }
        // nodes[i] holds the graph for properties[i], in input order. Every entry of properties
        // must be non-null, since matProperties is read from each.
        string[] nodes = new string[properties.Length];
        // Materials are handled strictly one after another. The first MoveNext for properties[1]
        // happens only once the enumerator for properties[0] has run out, so their downloads never
        // overlap. For example, take two materials, the first with no downloads and the second
        // with a null list. Each costs one wait, and the final array comes on the third step.
        for (int i = 0; i < properties.Length; i++)
        {
            // Calling CalNodeData runs none of its body; it only creates the enumerator, and the
            // first MoveNext below starts the walk. An exception inside it, such as from a null
            // item or a null itemDatas under a matched id, comes out of that MoveNext and out of
            // JoinNodes as well. In that case later materials are not processed and no array is
            // yielded.
            var item = CalNodeData(properties[i].matProperties);
            // Each step of CalNodeData becomes one WaitForEndOfFrame here. Whatever CalNodeData
            // yields along the way is not passed up, including its own waits and its final string;
            // the string is picked up below instead. A material with no downloads takes one step,
            // the one that yields its string, so it costs one frame. A material with one download
            // whose loader takes three steps costs four frames.
            while (item.MoveNext())
                yield return new WaitForEndOfFrame();
            // This reads Current after MoveNext has returned false, relying on it still holding
            // the last value CalNodeData yielded. That value is the graph string, or null when the
            // material's list was null. The as cast turns anything that is not a string into null,
            // so nodes[i] is either a graph or null.
            nodes[i] = item.Current as string;
        }
        // Unity does not hand yielded values back to whoever called StartCoroutine. So this array
        // can only be reached by stepping JoinNodes directly and reading Current after MoveNext
        // returns false. It is yielded after the loop, so every slot is already set when it
        // appears, each to a graph string or to null.
        yield return nodes;
    }

    /// <summary>
    /// Returns the payload of one item by its runtime type: textureUrl for ItemDataTexture, _color
    /// for ItemDataColor, _value for ItemDataValue, and null for anything else. When logItems is true,
    /// the value is logged before it is returned.
    /// </summary>
    object CalItemDataBase(MatProperty matProperty, ItemDataBase itemData)
    {
        // The match is on the exact runtime type, through the string from Type.ToString(). That
        // string includes any namespace, while nameof gives only the simple name. So the cases
        // match only while ItemDataTexture, ItemDataColor and ItemDataValue sit in the global
        // namespace. A subclass of one of them falls through to null as well. A null itemData
        // throws here, because GetType is called on it.
        string typeName = itemData.GetType().ToString();
        // Each case label is built with nameof, so renaming one of the three item classes updates
        // its label at compile time. As in any switch on a string, the comparison is exact and
        // case-sensitive.
        switch (typeName)
        {
            // Worked case: take an ItemDataTexture named "a" with URL "u", under a property with
            // id "1" and a null name. typeName is "ItemDataTexture", so this case runs, logs
            // 1__a_u and returns "u".
            case nameof(ItemDataTexture):
                // This cast cannot give null, because the case is reached only when the runtime
                // type is exactly ItemDataTexture. The same holds for the casts in the color and
                // value cases.
                ItemDataTexture textureItem = itemData as ItemDataTexture;
                // The log line is id_name_itemName_value. For a texture item under a property with
                // id "1", it reads 1_<property name>_<item name>_<textureUrl>.
                if(logItems)
                    Debug.Log(matProperty.id + "_" + matProperty.name + "_" + textureItem.name + "_" + textureItem.textureUrl);
                // textureUrl comes back just as it is stored; it is not checked or changed here. A
                // null URL therefore becomes a null result, and the diffuse or reflection case
                // that called this skips its download.
                return textureItem.textureUrl;
            // A color item is accepted under any item id. CalNodeData passes a value on only for
            // the download ids: item "1" under property "1", "10" under "3" and "24" under "8".
            // There the string cast turns a color into null.
            case nameof(ItemDataColor):
                ItemDataColor colorItem = itemData as ItemDataColor;
                // The concatenation calls ToString on _color, so the logged text follows that
                // type's own formatting. The value returned below is _color itself, not this text.
                if (logItems)
                    Debug.Log(matProperty.id + "_" + matProperty.name + "_" + colorItem.name + "_" + colorItem._color);
                // The result is typed object. If _color is a struct, it is boxed, and a boxed
                // value is never null. For such a type, a color item always passes the caller's
                // null check.
                return colorItem._color;
            // matProperty is read only to build the log lines. With logItems false, none of its
            // fields are touched, and the result depends on itemData alone.
            case nameof(ItemDataValue):
                ItemDataValue valueItem = itemData as ItemDataValue;
                // For a value item, the fourth field is _value through its ToString. As with the
                // other types, a null property name or item name leaves an empty field between the
                // underscores.
                if (logItems)
                    Debug.Log(matProperty.id + "_" + matProperty.name + "_" + valueItem.name + "_" + valueItem._value);
                // As in the color case, the field is returned as object with no conversion, and
                // the caller decides whether to use it.
                return valueItem._value;
        }
        // Any other runtime type returns null without logging, and callers treat null as nothing
        // to use.
        return null;
    }

    /// <summary>
    /// Walks one material's property list and logs recognized items. It downloads and saves the
    /// diffuse texture (property "1", item "1") and the reflection texture (property "3", item
    /// "10"). Its last yielded value is a single fixed node graph.
    /// </summary>
    IEnumerator CalNodeData(List<MatProperty> matItemDatas)
    {
        // A null list yields a single null and stops. JoinNodes then stores null for this material
        // and spends one frame on it.
        if (matItemDatas == null)
        {
            yield return null;
            // Nothing after this runs for a null list. No Property is made, nothing is downloaded
            // or logged, and no graph text is built.
            yield break;
        }
        // A new Property per call keeps the maps and paths of one material out of the next
        // material's graph.
        Property property = new Property();
        // Entries are taken in list order. A download stalls the walk until its loader is done, so
        // later entries are read only after it. A null entry throws when its id is read. Repeated
        // property ids are each handled in full: two entries with id "1" each download their
        // diffuse items, and the later entry's path is the one kept.
        foreach (MatProperty matProperty in matItemDatas)
        {
            // Ids are compared as exact strings. A property id with no case, or a null id, matches
            // nothing, and that property is skipped without its itemDatas being read. Item ids are
            // only looked at inside their own property's case, so an item with id "10" counts only
            // under property "3".
            switch (matProperty.id)
            {
                // Property "1" handles three item ids. Item "1" drives the diffuse download, while
                // "13" and "136" are only logged.
                case "1":
                    // For every matched property id, itemDatas must not be null, because foreach
                    // over a null list throws NullReferenceException.
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        // itemValue has no initial value, and each case that reads it assigns it
                        // first, as the compiler requires. It does not carry over between items,
                        // because it is declared inside the loop body.
                        object itemValue;
                        // An item id not listed under this property matches no case, even if
                        // another property handles that id, and the item is left untouched: no
                        // log, no value, no download. A null item throws here when its id is read.
                        switch (item.id)
                        {
                            // Item "1" under property "1" is the diffuse slot. The same id under
                            // any other property does nothing, because each property case has its
                            // own item switch.
                            case "1":
                                // If the item is of a known type, its log line is written before
                                // any download starts. So the line appears even when the download
                                // that follows gives no texture.
                                itemValue = CalItemDataBase(matProperty, item);
                                // A null result skips the download and leaves any earlier diffuse
                                // map in place; this covers an unknown item type or a null
                                // textureUrl. This break, like every break in these cases, leaves
                                // only the inner switch, so the loop goes on with the next item.
                                if (itemValue == null)
                                    break;
                                // itemValue is whatever CalItemDataBase returned. For a texture item it
                                // is textureUrl. For a color or value item carrying this id, as
                                // string gives null, and that null is what GetTextur receives.
                                var loader = new DownTextures().GetTextur(itemValue as string);
                                // The loader is stepped by hand, one WaitForEndOfFrame per step.
                                // Nothing it yields is handed to Unity to wait on; its progress is
                                // driven once per step of the outer coroutine.
                                while (loader.MoveNext())
                                    yield return new WaitForEndOfFrame();
                                // This is read after MoveNext returns false, relying on Current
                                // still holding the loader's last yielded value. If that value is
                                // not a Texture2D, diffuseTexture is null, and null is both stored
                                // and passed to SaveMap.
                                Texture2D diffuseTexture = loader.Current as Texture2D;
                                // With several items of id "1", each one is downloaded and saved.
                                // The last one overwrites diffuse_map and diffuse_map_path, so
                                // only it reaches the graph.
                                property.diffuse_map = diffuseTexture;
                                // SaveMap runs in the same step as the assignment above, so
                                // diffuse_map and diffuse_map_path always come from the same item.
                                // Its return value is what the graph later writes as the filename
                                // of node 1.
                                property.diffuse_map_path = new SaveModelTex().SaveMap(diffuseTexture);
                                // This break ends the inner switch only. The loop continues with
                                // the next item of property "1", which may be another diffuse item
                                // and start another download.
                                break;
                            case "13":
                                // Item "13" is fetched and logged. Control then leaves the switch
                                // whether or not the value is null, so nothing from it reaches
                                // property or the graph.
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "136":
                                // Item "136" is logged only. Its return value is discarded without
                                // a null check, because nothing here reads it.
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    // This break leaves the property switch, and the outer loop moves on to the
                    // next property entry.
                    break;
                // Property "2" handles six item ids: "2", "3", "6", "7", "11" and "12". None of
                // them downloads anything or touches property. With logItems false, this case only
                // runs type checks, apart from throwing on a null itemDatas or a null item.
                case "2":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        // The ids "2" and "3" here are item ids. They have no link to the property
                        // ids "2" and "3", which only the outer switch matches.
                        switch (item.id)
                        {
                            case "2":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "3":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "6":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "7":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "11":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "12":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "3" holds the second of the two branches that store into property: item
                // "10" sets the reflection map and its path. Its other handled items, "4", "5",
                // "9", "85", "86", "104" and "116", are only logged.
                case "3":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            // The values of items "4", "5" and "9" live only in itemValue, which
                            // is not read again after the break. So they affect neither property
                            // nor the graph.
                            case "4":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "5":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "9":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            // Item "10" under property "3" is the reflection slot. An item with id
                            // "10" under property "1" matches nothing there.
                            case "10":
                                itemValue = CalItemDataBase(matProperty, item);
                                // A null value here, from an unknown item type or a null URL,
                                // skips the download. Any earlier reflex_map and reflex_map_path
                                // then stay as they were.
                                if (itemValue == null)
                                    break;
                                // This follows the same pattern as the diffuse download. The
                                // texture and its saved path go into reflex_map and
                                // reflex_map_path, and the last item with id "10" wins.
                                var loader = new DownTextures().GetTextur(itemValue as string);
                                // Each loader step here adds one frame to the material's cost in
                                // JoinNodes. Worked count: a list holds a diffuse item and a
                                // reflection item, and each loader takes three steps. That gives
                                // three waits for each download plus one for the final graph,
                                // seven frames in all.
                                while (loader.MoveNext())
                                    yield return new WaitForEndOfFrame();
                                Texture2D reflexTexture = loader.Current as Texture2D;
                                property.reflex_map = reflexTexture;
                                property.reflex_map_path = new SaveModelTex().SaveMap(reflexTexture);
                                break;
                            case "85":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "86":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "104":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "116":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // From property "4" on, every handled item goes to CalItemDataBase for its log and
                // nothing more, except item "24" under property "8", which downloads. This holds
                // both for cases with the null-checked form and for cases with the bare call.
                case "4":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "14":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "15":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Item ids under one property need not be close in number: property "5" handles
                // "16", "17" and "142". Each is matched exactly, so an item with id "18" here
                // matches nothing, even though property "6" handles "18".
                case "5":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "16":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "17":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "142":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "6":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "18":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "19":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "20":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "7":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "21":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "22":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "8" is the third property whose branch yields. Item "24" steps a loader
                // like the diffuse and reflection ones and adds its steps to the frame count.
                // Items "23" and "25" are only logged.
                case "8":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "23":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "24":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                // The URL goes through the same string cast as in the other
                                // downloads. So a color or value item with id "24" sends null to
                                // GetTextur.
                                var loader = new DownTextures().GetTextur(itemValue as string);
                                while (loader.MoveNext())
                                    yield return new WaitForEndOfFrame();
                                Texture2D normalTexture = loader.Current as Texture2D;
                                break;
                            case "25":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "9":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "26":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "27":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "10":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "28":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "29":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "11":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "30":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "31":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "12" handles "32", "33" and "34". All three are looked up by type and
                // logged, and none of the three changes property.
                case "12":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "32":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "33":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "34":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "13" handles five item ids, and each item is matched on its own. A
                // property "13" with items "35", "99" and "39" logs the first and third, in list
                // order, and ignores "99", which only property "44" handles.
                case "13":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "35":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "36":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "37":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "38":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "39":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "14":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "40":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "41":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "42":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "15":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "43":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "44":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "16":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "45":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "46":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Item id "50" is handled here under property "17". It has nothing to do with the
                // property id "50" further down, because the two switches compare different
                // fields.
                case "17":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "47":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "48":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "50":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "67":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Properties with a single handled id, such as "18" with item "49", declare no
                // itemValue, because their one case discards the result. The item is still logged
                // when it is of a known type.
                case "18":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "49":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "19":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "51":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "20":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "52":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "53":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "21":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "54":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "55":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "22":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "56":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "57":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "23":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "58":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "24":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "59":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "60":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "25":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "61":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "62":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // No case handles property id "26", so such an entry matches nothing. It is passed
                // over without its itemDatas being read, so even a null list there does no harm.
                case "27":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "64":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "65":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "28":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "66":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "29" handles item "68". Nearby item ids sit elsewhere: "66" under
                // property "28" and "67" under property "17". Each is found only under its own
                // property.
                case "29":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "68":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "30":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "69":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "70":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "31":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "71":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "72":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "32":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "73":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "74":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "33":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "75":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "76":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "77":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "78":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "34" pairs item "79" with "88". Item "87" belongs to property "38", so
                // an item with id "87" here is ignored.
                case "34":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "79":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "88":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "35":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "80":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "81":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "36":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "82":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "83":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "37":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "84":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "38":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "87":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "39":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "89":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "90":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "40":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "91":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "92":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "93":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "94":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "41":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "95":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "96":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "42" handles "97", "117" and "118", and property "45" has the same
                // shape with "101", "119" and "120". The higher ids are plain exact matches with
                // no special handling.
                case "42":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "97":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "117":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "118":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "43":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "98":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "44" handles "99" and "100". Both are string ids, so an item whose id
                // is "099" or has surrounding spaces matches neither.
                case "44":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "99":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "100":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "45":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "101":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "119":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "120":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "46":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "102":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "47" handles "103" and "113". Item "104" sits under property "3", so
                // the ids of one property are not a contiguous block.
                case "47":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "103":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "113":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "48":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "105":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "49" handles four item ids: "106", "107", "114" and "115". All four are
                // logged only.
                case "49":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "106":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "107":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "114":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "115":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "50":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "108":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "109":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "110":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "51":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "111":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "112":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "52":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "121":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "53":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "122":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "123":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Properties "54" to "57", "60" to "63" and "65" each handle a single item id.
                // Each one only logs that item.
                case "54":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "124":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "55":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "125":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "56":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "126":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "57":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "127":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "58":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "128":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "129":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "59":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "130":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "131":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "60":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "132":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "61":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "133":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "62":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "134":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "63":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "135":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "64" handles "137" and "138". Item "136" belongs to property "1", where
                // it is also only logged.
                case "64":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "137":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "138":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                case "65":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        switch (item.id)
                        {
                            case "139":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    break;
                // Property "66" is the highest property id matched here. Any larger id matches no
                // case and is skipped, even "67", which is handled as an item id under property
                // "17".
                case "66":
                    foreach (ItemDataBase item in matProperty.itemDatas)
                    {
                        object itemValue;
                        switch (item.id)
                        {
                            case "140":
                                itemValue = CalItemDataBase(matProperty, item);
                                if (itemValue == null)
                                    break;
                                break;
                            case "141":
                                CalItemDataBase(matProperty, item);
                                break;
                        }
                    }
                    // After the last property case, control returns to the outer loop. The graph
                    // below is built only after every entry has been walked and every download has
                    // finished. By then diffuse_map_path holds the path from the last diffuse item
                    // that gave a value.
                    break;
            }
        }
        // Node lines are numbered from 0 in the order written, and every val and connect line
        // refers to them by that index through n, n1 and n2. Node 0 is BocsNodeOutput, and node 1
        // is the first BocsNodeTexture, the one given the diffuse path. Adding, removing or
        // reordering a node line shifts every index after it and silently rewires the graph. The
        // diffuse texture runs from 1 into color2 of 18, from 18 into 17, and from 17 into the
        // color of node 4, the BocsNodeDiffuseBsdf. Node 8 feeds the surface input of node 0.
        // Apart from that one filename value, the string is the same for every material. Each
        // record ends in a colon, and all but the last are followed by \r\n. The path is spliced
        // in as is, with no escaping. When diffuse_map_path is null, string concatenation writes
        // nothing in its place, so the record reads val|n=1,s=filename,v=:.
        string graph = "node|t=BocsNodeOutput,x=1099,y=105,c=0:\r\n" +
                     "node|t=BocsNodeTexture,x=-711,y=-19,c=0:\r\n" +
                     "node|t=BocsNodeTexture,x=-504,y=728,c=0:\r\n" +
                     "node|t=BocsNodeNormalMap,x=-269,y=608,c=0:\r\n" +
                     "node|t=BocsNodeDiffuseBsdf,x=68,y=60,c=0:\r\n" +
                     "node|t=BocsNodeGlossyBsdf,x=75,y=550,c=0:\r\n" +
                     "node|t=BocsNodeTexture,x=-504,y=388,c=0:\r\n" +
                     "node|t=BocsNodeMixShader,x=455,y=116,c=0:\r\n" +
                     "node|t=BocsNodeAddShader,x=762,y=80,c=0:\r\n" +
                     "node|t=BocsNodeGlossyBsdf,x=395,y=551,c=0:\r\n" +
                     "node|t=BocsNodeValue,x=690,y=459,c=0:\r\n" +
                     "node|t=BocsNodeRefractionBsdf,x=715,y=260,c=0:\r\n" +
                     "node|t=BocsNodeAddShader,x=386,y=359,c=0:\r\n" +
                     "node|t=BocsNodeHueSaturation,x=77,y=726,c=0:\r\n" +
                     "node|t=BocsNodeColor,x=90,y=931,c=0:\r\n" +
                     "node|t=BocsNodeHueSaturation,x=394,y=723,c=0:\r\n" +
                     "node|t=BocsNodeColor,x=413,y=948,c=0:\r\n" +
                     "node|t=BocsNodeHueSaturation,x=-269,y=95,c=0:\r\n" +
                     "node|t=BocsNodeMixRGB,x=-391,y=-140,c=0:\r\n" +
                     "node|t=BocsNodeColor,x=-720,y=-187,c=0:\r\n" +
                     "val|n=1,s=filename,v=" + property.diffuse_map_path + ":\r\n" +
                     "val|n=1,s=color_space,v=1:\r\n" +
                     "val|n=1,s=use_alpha,v=True:\r\n" +
                     "val|n=1,s=interpolation,v=1:\r\n" +
                     "val|n=1,s=extension,v=0:\r\n" +
                     "val|n=1,s=projection,v=0:\r\n" +
                     "val|n=2,s=filename,v=\":\r\n" +
                     "val|n=2,s=color_space,v=0:\r\n" +
                     "val|n=2,s=use_alpha,v=True:\r\n" +
                     "val|n=2,s=interpolation,v=1:\r\n" +
                     "val|n=2,s=extension,v=0:\r\n" +
                     "val|n=2,s=projection,v=0:\r\n" +
                     "val|n=3,s=space,v=1:\r\n" +
                     "val|n=3,s=attribute,v=:\r\n" +
                     "val|n=3,s=strength,v=1:\r\n" +
                     "val|n=3,s=color,v=7F7F7FFF:\r\n" +
                     "val|n=4,s=color,v=FFFFFFFF:\r\n" +
                     "val|n=4,s=roughness,v=0:\r\n" +
                     "val|n=5,s=distribution,v=2:\r\n" +
                     "val|n=5,s=color,v=00000000:\r\n" +
                     "val|n=5,s=roughness,v=0:\r\n" +
                     "val|n=6,s=filename,v=\":\r\n" +
                     "val|n=6,s=color_space,v=0:\r\n" +
                     "val|n=6,s=use_alpha,v=True:\r\n" +
                     "val|n=6,s=interpolation,v=1:\r\n" +
                     "val|n=6,s=extension,v=0:\r\n" +
                     "val|n=6,s=projection,v=0:\r\n" +
                     "val|n=7,s=fac,v=1:\r\n" +
                     "val|n=9,s=distribution,v=0:\r\n" +
                     "val|n=9,s=color,v=00000000:\r\n" +
                     "val|n=9,s=roughness,v=0.2:\r\n" +
                     "val|n=10,s=value,v=0:\r\n" +
                     "val|n=11,s=distribution,v=2:\r\n" +
                     "val|n=11,s=color,v=FFFFFFFF:\r\n" +
                     "val|n=11,s=roughness,v=0:\r\n" +
                     "val|n=11,s=IOR,v=1.45:\r\n" +
                     "val|n=13,s=hue,v=0.5:\r\n" +
                     "val|n=13,s=saturation,v=1:\r\n" +
                     "val|n=13,s=value,v=1:\r\n" +
                     "val|n=13,s=fac,v=1:\r\n" +
                     "val|n=13,s=color,v=00000000:\r\n" +
                     "val|n=14,s=value,v=FFFFFF00:\r\n" +
                     "val|n=15,s=hue,v=0.5:\r\n" +
                     "val|n=15,s=saturation,v=1:\r\n" +
                     "val|n=15,s=value,v=0:\r\n" +
                     "val|n=15,s=fac,v=1:\r\n" +
                     "val|n=15,s=color,v=00000000:\r\n" +
                     "val|n=16,s=value,v=FFFFFF00:\r\n" +
                     "val|n=17,s=hue,v=0.5:\r\n" +
                     "val|n=17,s=saturation,v=1:\r\n" +
                     "val|n=17,s=value,v=1:\r\n" +
                     "val|n=17,s=fac,v=1:\r\n" +
                     "val|n=17,s=color,v=00000000:\r\n" +
                     "val|n=18,s=type,v=0:\r\n" +
                     "val|n=18,s=use_clamp,v=False:\r\n" +
                     "val|n=18,s=fac,v=0.5:\r\n" +
                     "val|n=18,s=color1,v=00000000:\r\n" +
                     "val|n=18,s=color2,v=00000000:\r\n" +
                     "val|n=19,s=value,v=00000000:\r\n" +
                     "connect|n1=1,n2=18,s1=color,s2=color2,:\r\n" +
                     "connect|n1=2,n2=3,s1=color,s2=color,:\r\n" +
                     "connect|n1=3,n2=5,s1=normal,s2=normal,:\r\n" +
                     "connect|n1=3,n2=4,s1=normal,s2=normal,:\r\n" +
                     "connect|n1=4,n2=7,s1=bsdf,s2=closure1,:\r\n" +
                     "connect|n1=5,n2=12,s1=bsdf,s2=closure1,:\r\n" +
                     "connect|n1=6,n2=7,s1=color,s2=fac,:\r\n" +
                     "connect|n1=7,n2=8,s1=closure,s2=closure1,:\r\n" +
                     "connect|n1=8,n2=0,s1=closure,s2=surface,:\r\n" +
                     "connect|n1=9,n2=12,s1=bsdf,s2=closure2,:\r\n" +
                     "connect|n1=10,n2=11,s1=value,s2=IOR,:\r\n" +
                     "connect|n1=11,n2=8,s1=bsdf,s2=closure2,:\r\n" +
                     "connect|n1=12,n2=7,s1=closure,s2=closure2,:\r\n" +
                     "connect|n1=14,n2=13,s1=color,s2=color,:\r\n" +
                     "connect|n1=16,n2=15,s1=color,s2=color,:\r\n" +
                     "connect|n1=17,n2=4,s1=color,s2=color,:\r\n" +
                     "connect|n1=18,n2=17,s1=color,s2=color,:\r\n" +
                     "connect|n1=19,n2=18,s1=color,s2=color1,:";
        // The graph is the last value yielded. JoinNodes reads it from Current after MoveNext
        // returns false, so nothing may be yielded after it.
        yield return graph;
    }

}
