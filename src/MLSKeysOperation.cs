namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// This class is common module to match keys
    /// </summary>
    /// <typeparam name="M">type of message</typeparam>
    public static class MLSKeysOperation<M>
    {
        #region Public Function

        /// <summary>
        /// Whether the two numbers are matched
        /// </summary>
        /// <typeparam name="T">the type of message</typeparam>
        /// <param name="inputKeyNode">the parent node</param>
        /// <param name="message">the input key</param>
        /// <returns>true means matched</returns>
        public static bool IsMatch<T>(MLSKeyNode inputKeyNode, T message)
        {
            bool result = false;

            // Only MRCLogMessage instances can match; any other message gives false.
            if (message is MRCLogMessage)
            {
                MRCLogMessage mLogMessage = message as MRCLogMessage;
                
                IList<string> keyList = ConvertToKeyList(inputKeyNode);

                // ALLKEY as any leaf path of the input tree matches every MRCLogMessage, whatever
                // its Key, even a null one.
                if (keyList.Contains(GlobalConstants.ALLKEY))
                {
                    return true;
                }

                foreach (string key in keyList)
                {
                    // Contains is only a cheap pre-check. A key equal to HELLOKEY passes it for
                    // every input key, but IsMatchAfterSplit still decides the result.
                    if (mLogMessage.Key != null && (mLogMessage.Key.Contains(key) || string.Equals(mLogMessage.Key, GlobalConstants.HELLOKEY)))
                    {
                        // Add the split logo producing precise match and avoid match mistake.
                        // Abc can not match Abcd and Abcd will not match Abc
                        if (IsMatchAfterSplit(key, mLogMessage.Key))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clean the key.
        /// </summary>
        /// <param name="inputKeyNode">input Node</param>
        /// <param name="targetKey">target Key node</param>
        /// <returns>matched result.</returns>
        public static bool IsMatch(MLSKeyNode inputKeyNode, string targetKey)
        {
            bool result = false;
            IList<string> inputKeyList = ConvertToKeyList(inputKeyNode);

            if (inputKeyList.Contains(GlobalConstants.ALLKEY))
            {
                return true;
            }

            foreach (string key in inputKeyList)
            {
                // A null or empty targetKey never matches unless the input tree holds ALLKEY.
                if (!string.IsNullOrEmpty(targetKey) && (targetKey.Contains(key) || string.Equals(targetKey, GlobalConstants.HELLOKEY)))
                {
                    // Add the split logo producing precise match and avoid match mistake.
                    // Abc can not match Abcd and Abcd will not match Abc
                    if (IsMatchAfterSplit(key, targetKey))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clean the two keys.
        /// </summary>
        /// <param name="inputKeyNode">First node</param>
        /// <param name="targetKeyNode">Second node</param>
        /// <returns>matched result.</returns>
        public static bool IsMatch(MLSKeyNode inputKeyNode, MLSKeyNode targetKeyNode)
        {
            bool result = false;
            IList<string> inputKeyList = ConvertToKeyList(inputKeyNode);

            // ALLKEY counts only on the input side; an ALLKEY in the target tree is compared like
            // any other key.
            if (inputKeyList.Contains(GlobalConstants.ALLKEY))
            {
                return true;
            }

            IList<string> targetKeyList = ConvertToKeyList(targetKeyNode);

            foreach (string key in inputKeyList)
            {
                bool isBreak = false;
                if (!string.IsNullOrEmpty(key))
                {
                    foreach (string tarKey in targetKeyList)
                    {
                        if (!string.IsNullOrEmpty(tarKey))
                        {
                            if (tarKey.Contains(key) || string.Equals(tarKey, GlobalConstants.HELLOKEY))
                            {
                                // Add the split logo producing precise match and avoid match mistake.
                                // Abc can not match Abcd and Abcd will not match Abc
                                if (IsMatchAfterSplit(key, tarKey))
                                {
                                    isBreak = true;
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (isBreak)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Whether the two numbers are matched
        /// </summary>
        /// <typeparam name="T">the type of message</typeparam>
        /// <param name="inputKeyNode">the parent node</param>
        /// <param name="messageCollection">the message list reference</param>
        /// <returns>true means matched</returns>
        public static bool IsMatch<T>(MLSKeyNode inputKeyNode, ref ICollection<T> messageCollection)
        {
            bool result = false;

            // Create new collection for passed in messages after key filter
            ICollection<T> collectionAfterKeyFilter = new Collection<T>();

            // A null collection is left null and gives false. Otherwise, messages that are not
            // MRCLogMessage are dropped unless ALLKEY applies.
            if (messageCollection != null)
            {
                foreach (T message in messageCollection)
                {
                    if (message is MRCLogMessage)
                    {
                        MRCLogMessage mLogMessage = message as MRCLogMessage;

                        IList<string> keyList = ConvertToKeyList(inputKeyNode);

                        // whether the root key node has ALL node
                        if (keyList.Contains(GlobalConstants.ALLKEY))
                        {
                            // With ALLKEY the caller gets back its own collection instance,
                            // non-MRCLogMessage items included, instead of a filtered copy. ALLKEY
                            // takes effect only once the loop reaches an MRCLogMessage, so a
                            // collection with none ends up empty.
                            collectionAfterKeyFilter = messageCollection;
                            result = true;
                            break;
                        }

                        foreach (string key in keyList)
                        {
                            // Add judgment on hello key. Hello key should be matched for the process of Async client.
                            if (mLogMessage.Key != null && (mLogMessage.Key.Contains(key) || string.Equals(mLogMessage.Key, GlobalConstants.HELLOKEY)))
                            {
                                // Add the split logo producing precise match and avoid match mistake.
                                // Abc can not match Abcd and Abcd will not match Abc
                                if (IsMatchAfterSplit(key, mLogMessage.Key))
                                {
                                    result = true;
                                    collectionAfterKeyFilter.Add(message);

                                    //Optimist for while loop, as one message has matched, no need to continue
                                    break;
                                }
                            }
                        }
                    }
                }

                // replace the origin message collection with key
                messageCollection = collectionAfterKeyFilter;
            }

            return result;
        }

        /// <summary>
        /// the string is matched
        /// </summary>
        /// <param name="input">the input key</param>
        /// <param name="target">the target log</param>
        /// <returns>if matched</returns>
        public static bool IsMatch(string input, string target)
        {
            // ALLKEY is tested before target, so it matches even a null or empty target.
            if (string.Equals(input, GlobalConstants.ALLKEY))
            {
                return true;
            }

            if (string.IsNullOrEmpty(target))
            {
                return false;
            }

            // This overload pre-checks with StartsWith, which is culture-sensitive, where the
            // others use Contains. The target must begin with input to go on.
            if (!target.StartsWith(input) && !string.Equals(target, GlobalConstants.HELLOKEY))
            {
                return false;
            }

            return IsMatchAfterSplit(input, target);
        }

        /// <summary>
        /// Generate Sub Key Node
        /// </summary>
        /// <param name="root">root key node</param>
        /// <param name="key">key</param>
        public static void GenerateSubNode(MLSKeyNode root, string key)
        {
            // A null or empty key adds nothing.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            string[] keys = key.Split(GlobalConstants.Separator);
            // Only one trailing empty element is dropped, so "a|b|" gives a and b if the separator
            // is |. Empty elements in the middle stay and become nodes with an empty KeyName.
            if (keys.Length > 0 && string.IsNullOrEmpty(keys[keys.Length - 1]))
            {
                List<string> elements = keys.ToList();
                elements.RemoveAt(keys.Length - 1);
                keys = elements.ToArray();
            }

            if (keys.Length > 0)
            {
                // Each call adds a new chain under root. An equal key already present is not
                // merged, so the same path can appear twice.
                root.Children.Add(GenerateSubNode(root, keys, 1));
            }
        }
        #endregion

        #region Privated Function
        /// <summary>
        /// Format the string and split input and target by |
        /// </summary>
        /// <param name="input">input string</param>
        /// <param name="target">target string</param>
        /// <returns>true is matched</returns>
        private static bool IsMatchAfterSplit(string input, string target)
        {
            // Every element of input must equal, ordinally, some element of target. Order and
            // position do not matter, and extra target elements are allowed. If the separator is
            // |, "a|b" matches "b|c|a", but "a|b|c" does not match "a|b". An empty input element
            // never matches, so an empty input, or one ending in the separator, always gives
            // false.
            bool result = true;
            string[] targetElements = target.Split(GlobalConstants.Separator);

            foreach (string inputElement in input.Split(GlobalConstants.Separator))
            {
                bool isMatched = false;
                foreach (string tarElement in targetElements)
                {
                    // Add ADI event logo
                    if (!string.IsNullOrEmpty(inputElement)
                        && !string.IsNullOrEmpty(tarElement)
                        && string.Equals(inputElement, tarElement))
                    {
                        isMatched = true;
                        break;
                    }
                }

                if (!isMatched)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Generate Sub Node Recusively
        /// </summary>
        /// <param name="parent">parent/actually prior node</param>
        /// <param name="keys">source key string</param>
        /// <param name="index">index of the level</param>
        /// <returns>MLSKeyNode Return</returns>
        private static MLSKeyNode GenerateSubNode(MLSKeyNode parent, string[] keys, int index)
        {
            // Generate the local key node descented from parent node which contain one or more levels.
            // Eg: level1|level2|level3
            MLSKeyNode currentNode = new MLSKeyNode { KeyName = keys[index - 1], Parent = parent };

            // If not run over all levels, recursively call self to generate nest node.
            if (index < keys.Length)
            {
                index++;

                // Each level becomes the only child of the one before. A key of n elements
                // therefore makes a chain n nodes deep through n recursive calls, with index
                // counting from 1.
                currentNode.Children.Add(GenerateSubNode(currentNode, keys, index));
            }

            return currentNode;
        }

        /// <summary>
        /// Convert the key node to a list of key
        /// </summary>
        /// <param name="root">root node</param>
        /// <returns>key list</returns>
        private static IList<string> ConvertToKeyList(MLSKeyNode root)
        {
            // A null root, or a root without children, gives an empty list, and then none of the
            // node-based IsMatch overloads can match.
            IList<string> keyList = new List<string>();

            if (root != null)
            {
                List<MLSKeyNode> tailNodeCollection = new List<MLSKeyNode>();
                if (root.Children != null && root.Children.Count > 0)
                {
                    // Only leaf nodes yield keys; an inner node's path counts only as a prefix of
                    // its leaves' paths.
                    GetAllTailNodes(root, tailNodeCollection);

                    foreach (MLSKeyNode node in tailNodeCollection)
                    {
                        string keyPath = string.Empty;
                        Convert(node, ref keyPath);

                        if (!string.IsNullOrEmpty(keyPath))
                        {
                            // A trailing division is left after the last node and has to be removed.
                            if (keyPath.Substring(keyPath.Length - 1) == GlobalConstants.DIVISION)
                            {
                                keyPath = keyPath.Substring(0, keyPath.Length - 1);
                            }

                            keyList.Add(keyPath);
                        }
                    }
                }
            }

            return keyList;
        }

        /// <summary>
        /// Get all Tail Nodes of ParentNode instance
        /// </summary>
        /// <param name="root">root node</param>
        /// <param name="tails">output the tail node list</param>
        private static void GetAllTailNodes(MLSKeyNode root, ICollection<MLSKeyNode> tails)
        {
            foreach (MLSKeyNode child in root.Children)
            {
                // A child whose Children is null is treated as a leaf.
                if (child.Children == null || child.Children.Count == 0)
                {
                    tails.Add(child);
                }
                else
                {
                    GetAllTailNodes(child, tails);
                }
            }
        }

        /// <summary>
        /// Recursively convert Node to String and save it in ref journeytrace
        /// </summary>
        /// <param name="node">current node</param>
        /// <param name="keyPath">the string of node</param>
        private static void Convert(MLSKeyNode node, ref string keyPath)
        {
            if (node == null || string.IsNullOrEmpty(node.KeyName))
            {
                return;
            }

            // Walks from the leaf toward the root, combining the path so far with each node name
            // through GlobalConstants.DIVISION_FORMAT. It stops at a null parent or at the first
            // empty KeyName, so a root with an empty name adds nothing and an empty name in the
            // middle cuts the path there.
            keyPath = string.Format(GlobalConstants.DIVISION_FORMAT, keyPath, node.KeyName);
            Convert(node.Parent, ref keyPath);
        }
        #endregion
    }
}
