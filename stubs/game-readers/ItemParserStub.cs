// STAND-IN for the parser of the game's item and nano records (their binary format cannot be had
// here). It reads a plain UTF-8 text record instead, one field a line:
//   name <text>                              description <text>
//   ql <n>                                   type <ItemType>
//   attr <AttributeKey> <value>              req <ActionKey> <AttributeKey> <OperatorKey> <value>
//   func <EventKey> <TargetKey> <FunctionKey> <arg>...
//   freq <AttributeKey> <OperatorKey> <value>   (a requirement of the func line above it)
// Every enum field takes the member name or its number (Enum.Parse accepts both); values and
// function arguments are numbers (an argument that is not a number is kept as text).
using System;
using System.Text;

namespace Zenvodor.Data.AO
{
    public static partial class ItemParser
    {
        public static ItemInfo Parse(byte[] data)
        {
            ItemInfo info = new ItemInfo();
            Function func = null;
            foreach (string record in Encoding.UTF8.GetString(data).Split('\n'))
            {
                string line = record.TrimEnd('\r');
                if (line.Trim().Length == 0)
                    continue;

                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string text = line.Substring(line.IndexOf(' ') + 1);
                switch (parts[0])
                {
                    case "name":
                        info.Name = text;
                        break;
                    case "description":
                        info.Description = text;
                        break;
                    case "ql":
                        info.QL = int.Parse(parts[1]);
                        break;
                    case "type":
                        info.Type = (ItemType)Number<ItemType>(parts[1]);
                        break;
                    case "attr":
                        info.Attributes[(AttributeKey)Number<AttributeKey>(parts[1])] = int.Parse(parts[2]);
                        break;
                    case "req":
                        info.Actions[Number<ActionKey>(parts[1])].Add(new Requirement(Number<AttributeKey>(parts[2]),
                            int.Parse(parts[4]), Number<OperatorKey>(parts[3]), info));
                        break;
                    case "func":
                        func = new Function(info);
                        func.Key = Number<FunctionKey>(parts[3]);
                        func.Arguments = new object[parts.Length - 4];
                        for (int a = 4; a < parts.Length; a++)
                        {
                            int number;
                            func.Arguments[a - 4] = int.TryParse(parts[a], out number) ? (object)number : parts[a];
                        }
                        info.Events[Number<EventKey>(parts[1])][Number<TargetKey>(parts[2])].Add(func);
                        break;
                    case "freq":
                        if (func == null)
                            throw new FormatException("freq without a func line above it");
                        func.Requirements.Add(new Requirement(Number<AttributeKey>(parts[1]),
                            int.Parse(parts[3]), Number<OperatorKey>(parts[2]), info));
                        break;
                    default:
                        throw new FormatException("Unknown field in item record: " + line);
                }
            }
            return info;
        }

        /// <summary>
        /// The number of an enum field given as a member name or a number.
        /// </summary>
        private static int Number<T>(string field)
        {
            return Convert.ToInt32(Enum.Parse(typeof(T), field));
        }
    }
}
