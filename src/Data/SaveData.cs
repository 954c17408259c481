/*
 * Serializes one save slot to XML and reads it back. ToXmlString writes a data root holding Index,
 * MapKey, MapPointID, a ChrData list with one item per character slot, and a Flags list.
 * ReadXmlString walks the same layout to rebuild a SaveData, handing each enabled character item
 * to the ChrData(XmlReader) constructor, which reads up to that item's end tag. ChrData also
 * copies stats to and from a PlayerObj, and SetData reapplies skills and the weapon. The reader
 * depends on the element order and nesting that the writer produces.
 */
using System;
using System.Text;
using RenroZo.Display;
using System.IO;
using System.Xml;
using RenroZo.LoaderInfo;

namespace RenroZo.Data
{
    /// <summary>
    /// セーブデータ
    /// </summary>
    public class SaveData
    {
        public int Index;

        /// <summary>マップキー</summary>
        public string MapKey;
        /// <summary>目印とマップポイントの識別ID</summary>
        public string MapPointID;
        /// <summary>プレイヤーのデータ</summary>
        public ChrData[] ChrDatas;

        /// <summary>セーブデータごとのフラグ管理</summary>
        public FlagKey Flags;

        /// <summary>
        /// Each save holds four character slots, all null until filled, and a FlagKey built with
        /// 50.
        /// </summary>
        public SaveData(int index)
        {
            Index = index;
            ChrDatas = new ChrData[4];
            Flags = new FlagKey(50);
        }

        public string ToXmlString()
        {
            // The XML is built in memory and then read back as a string; the stream is rewound
            // after Flush so that ReadToEnd starts at the first byte.
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
            XmlWriter writer = XmlWriter.Create(ms, settings);

            writer.WriteStartElement("data");

            writer.WriteElementString("Index", Index.ToString());
            writer.WriteElementString("MapKey", MapKey);
            writer.WriteElementString("MapPointID", MapPointID);

            writer.WriteStartElement("ChrData");
            for (int i = 0; i < ChrDatas.Length; i++)
            {
                var item = ChrDatas[i];
                writer.WriteStartElement("item");
                // Every slot gets an item element even when empty, so the reader can fill slots by
                // position; an empty slot is written with Data="null" and no children, which makes
                // it a single self-closing node.
                if (item == null)
                {
                    writer.WriteAttributeString("Index", i.ToString());
                    writer.WriteAttributeString("Data", "null");
                }
                else
                {
                    writer.WriteAttributeString("Index", i.ToString());
                    writer.WriteAttributeString("Data", "enable");
                    item.WriteXml(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Flags");
            for (int i = 0; i < Flags.Keys.Length; i++)
            {
                var item = Flags.Keys[i];
                // Only flag entries that have a key are written; unused entries are skipped.
                if (item.Key != null)
                {
                    writer.WriteStartElement("item");
                    writer.WriteAttributeString("Key", item.Key.ToString());
                    writer.WriteAttributeString("Flag", item.Flag.ToString());
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Flush();
            ms.Position = 0;

            return new StreamReader(ms).ReadToEnd();
        }

        public static SaveData ReadXmlString(Stream stream)
        {
            // data stays null until the Index element is read, so Index must come before every
            // other child, as ToXmlString writes it; a stream with no elements at all returns
            // null.
            SaveData data = null;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            XmlReader reader = XmlReader.Create(stream, settings);

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Only direct children of the root are dispatched here; deeper elements are
                    // consumed by the inner loops and by ChrData.
                    if (reader.Depth != 1) continue;
                    switch (reader.LocalName)
                    {
                        case "Index":
                            // Moves onto the element's text node, whose Value holds the content.
                            reader.Read();
                            data = new SaveData(int.Parse(reader.Value));
                            break;
                        case "MapKey":
                            // A null key was written as an empty element, which has no text to read.
                            if (reader.IsEmptyElement) break;
                            reader.Read();
                            data.MapKey = reader.Value;
                            break;
                        case "MapPointID":
                            if (reader.IsEmptyElement) break;
                            reader.Read();
                            data.MapPointID = reader.Value;
                            break;
                        case "ChrData":
                            // The slot index comes from the order of the item elements, not from
                            // their Index attribute. For the layout ToXmlString writes, i rises
                            // once per item: an empty item is one self-closing node, and an
                            // enabled one is read through its end tag by ChrData.
                            int i = 0;
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element
                                    && reader.LocalName == "item"
                                    && reader.Depth == 2)
                                {
                                    // Slots marked "null" keep the null the constructor gave them.
                                    if(reader.GetAttribute("Data") != "null")
                                        data.ChrDatas[i] = new ChrData(reader);
                                }
                                else if (reader.NodeType == XmlNodeType.EndElement)
                                {
                                    // Item end tags inside enabled items are consumed by ChrData,
                                    // so the first end tag met here is the ChrData closing tag,
                                    // which ends the list.
                                    break;
                                }

                                i++;
                            }
                            break;
                        case "Flags":
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element
                                    && reader.LocalName == "item"
                                    && reader.Depth == 2)
                                {
                                    // Each flag goes to the FlagKey indexer with its parsed bool;
                                    // bool.Parse accepts the "True" and "False" text that
                                    // bool.ToString writes.
                                    data.Flags[reader.GetAttribute("Key")] = bool.Parse(reader.GetAttribute("Flag"));
                                }
                                else if (reader.NodeType == XmlNodeType.EndElement)
                                {
                                    // The closing Flags tag ends the list.
                                    break;
                                }

                            }
                            break;
                    }
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Per-character stats in plain fields, used as the saved form of a player's parameters.
    /// </summary>
    public class ChrData
    {
        /// <summary>プレイヤー識別チップID</summary>
        public string ChrID;
        /// <summary>HP</summary>
        public int HP;
        /// <summary>HP最大値</summary>
        public int HP_MAX;
        /// <summary>MP</summary>
        public int MP;
        /// <summary>MP最大値</summary>
        public int MP_MAX;
        /// <summary>プレイヤーグループ</summary>
        public int GroupID;
        /// <summary>移動速度</summary>
        public float Speed;
        /// <summary>ジャンプ</summary>
        public float Jump;
        /// <summary>大きさ</summary>
        public int Size;
        /// <summary>攻撃力</summary>
        public int Atk;
        /// <summary>防御力</summary>
        public int Defense;
        /// <summary>EXP</summary>
        public int Exp;
        /// <summary>レベル</summary>
        public int Level;
        /// <summary>次のレベルまでに必要なExp</summary>
        public int NextExp;
        /// <summary>武器データのキー</summary>
        public string WeaponKey;

        public ChrData()
        {

        }

        /// <summary>
        /// Takes a snapshot of a live player, reading stats from ChrParam, NextExp from the player
        /// itself, and the weapon's ResourceKey; with no weapon the key stays null.
        /// </summary>
        public ChrData(PlayerObj player)
        {
            ChrID = player.ChrParam.ChrID;
            HP = player.ChrParam.HP;
            HP_MAX = player.ChrParam.HP_MAX;
            MP = player.ChrParam.MP;
            MP_MAX = player.ChrParam.MP_MAX;
            GroupID = player.ChrParam.GroupID;
            Speed = player.ChrParam.Speed;
            Jump = player.ChrParam.Jump;
            Size = player.ChrParam.Size;
            Atk = player.ChrParam.Atk;
            Defense = player.ChrParam.Defense;
            Exp = player.ChrParam.Exp;
            Level = player.ChrParam.Level;
            NextExp = player.NextExp;

            var weapon = player.GetWeapon();
            if (weapon != null)
            {
                WeaponKey = weapon.ResourceKey;
            }
            else
            {
                WeaponKey = null;
            }
        }

        /// <summary>
        /// Builds starting stats from character info, with HP and MP set to their maximums and no
        /// weapon.
        /// </summary>
        public ChrData(ChrInfo chr_info)
        {
            ChrID = chr_info.ChrID;
            HP = HP_MAX = chr_info.HP;
            MP = MP_MAX = chr_info.MP;
            GroupID = chr_info.GroupID;
            Speed = chr_info.Speed;
            Jump = chr_info.Jump;
            Size = chr_info.Size;
            Atk = chr_info.Atk;
            Defense = chr_info.Defense;
            Exp = chr_info.Exp;
            Level = chr_info.Level;
            NextExp = chr_info.LevelUp_NextExp;
            WeaponKey = null;
        }

        /// <summary>
        /// Reads the children of the current item element. Each field element is followed by one
        /// Read onto its text, whose Value is parsed by element name; int.Parse and float.Parse
        /// throw on text they cannot parse, and unknown names are ignored.
        /// </summary>
        public ChrData(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    reader.Read();
                    string value = reader.Value;
                    switch (name)
                    {
                        case "ChrID": ChrID = value; break;
                        case "HP": HP = int.Parse(value); break;
                        case "HP_MAX": HP_MAX = int.Parse(value); break;
                        case "MP": MP = int.Parse(value); break;
                        case "MP_MAX": MP_MAX = int.Parse(value); break;
                        case "GroupID": GroupID = int.Parse(value); break;
                        case "Speed": Speed = float.Parse(value); break;
                        case "Jump": Jump = float.Parse(value); break;
                        case "Size": Size = int.Parse(value); break;
                        case "Atk": Atk = int.Parse(value); break;
                        case "Defense": Defense = int.Parse(value); break;
                        case "Exp": Exp = int.Parse(value); break;
                        case "Level": Level = int.Parse(value); break;
                        case "NextExp": NextExp = int.Parse(value); break;
                        case "WeaponKey":
                            // A null WeaponKey was written as an empty element, so the Read above
                            // lands on the item's closing tag, whose Value is empty; this maps it
                            // back to null, and the end-tag check below still sees that closing
                            // tag.
                            WeaponKey = value == "" ? null : value;
                            break;
                    }
                }
                
                // Stops on the enclosing item's end tag at depth 2 and leaves the reader there,
                // which the loop in ReadXmlString relies on; field end tags sit at depth 3 and
                // pass through.
                if (reader.NodeType == XmlNodeType.EndElement
                    && reader.LocalName == "item"
                    && reader.Depth == 2)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the stats back onto a player; ChrID is not copied, so the player must already be
        /// the matching character.
        /// </summary>
        public void SetData(PlayerObj player)
        {
            player.ChrParam.HP = HP;
            player.ChrParam.HP_MAX = HP_MAX;
            player.ChrParam.MP = MP;
            player.ChrParam.MP_MAX = MP_MAX;
            player.ChrParam.GroupID = GroupID;
            player.ChrParam.Speed = Speed;
            player.ChrParam.Jump = Jump;
            player.ChrParam.Size = Size;
            player.ChrParam.Atk = Atk;
            player.ChrParam.Defense = Defense;
            player.ChrParam.Exp = Exp;
            player.ChrParam.Level = Level;
            player.NextExp = NextExp;

            // Searches downward from the current level for the nearest level that has a skill
            // entry and applies only that one: with Level 7 and entries at 1 and 5, the level-5
            // skill is set. If no level from Level down to 1 has an entry, the skill list is left
            // unchanged.
            for (int i = player.ChrParam.Level; i > 0; i--)
            {
                if (player.LevelUpParam.Skill.ContainsKey(i))
                {
                    player.SetSkillList(player.BitmapScreen.DB.GetSkill(player.LevelUpParam.Skill[i]));
                    break;
                }

            }

            if (WeaponKey != null)
            {
                // The weapon key is a content asset name; the WeaponInfo is loaded through the
                // content manager and turned into a weapon by the screen's DB.
                var w = DataManager.ContentManager.Load<WeaponInfo>(WeaponKey);
                player.SetWeapon(player.BitmapScreen.DB.GetWeapon(w));
            }
        }

        /// <summary>
        /// WeaponKey must stay the last element: when it is null it is written empty, and the
        /// reader's step past an empty element lands on the item's closing tag only because nothing
        /// follows it.
        /// </summary>
        public void WriteXml(XmlWriter xml_writer)
        {
            xml_writer.WriteElementString("ChrID", ChrID);
            xml_writer.WriteElementString("HP", HP.ToString());
            xml_writer.WriteElementString("HP_MAX", HP_MAX.ToString());
            xml_writer.WriteElementString("MP", MP.ToString());
            xml_writer.WriteElementString("MP_MAX", MP_MAX.ToString());
            xml_writer.WriteElementString("GroupID", GroupID.ToString());
            xml_writer.WriteElementString("Speed", Speed.ToString());
            xml_writer.WriteElementString("Jump", Jump.ToString());
            xml_writer.WriteElementString("Size", Size.ToString());
            xml_writer.WriteElementString("Atk", Atk.ToString());
            xml_writer.WriteElementString("Defense", Defense.ToString());
            xml_writer.WriteElementString("Exp", Exp.ToString());
            xml_writer.WriteElementString("Level", Level.ToString());
            xml_writer.WriteElementString("NextExp", NextExp.ToString());
            xml_writer.WriteElementString("WeaponKey", WeaponKey);
        }
    }
}
