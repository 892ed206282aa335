/*
 * Registers callbacks for element names and runs them while streaming an XmlReader. Parse reads
 * every node and offers it to each staged action in registration order. An action fires only on an
 * element start whose Name equals the staged name, and sub-tree stages hand the matching element's
 * subtree to a nested parser.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CalvaVo.FieldSoftware.Xml {
	public class XmlReaderStagedParser	{
		protected List<Action<XmlReader>> actions;

		public XmlReaderStagedParser()			{
			this.actions = new List<Action<XmlReader>>();
		}

		public XmlReaderStagedParser Stage(string nodeName, Action<XmlReader> action)			{
			this.actions.Add(r => {
				// Name is the qualified name, so a prefixed element must be staged with its
				// prefix.
				if (r.NodeType == XmlNodeType.Element && string.Equals(nodeName, r.Name)) {
					action(r);
				}
			});
			return this;
		}

		public XmlReaderStagedParser StageEntitySubTree<T>(string nodeName, Action<T> completed, Action<XmlReaderStagedEntityParser<T>> setupParser) where T : class, new()			{
			return this.StageEntitySubTree<T>(nodeName, completed, null, setupParser);
		}

		public XmlReaderStagedParser StageEntitySubTree<T>(string nodeName, Action<T> completed, Action<T, XmlReader> rootAction, Action<XmlReaderStagedEntityParser<T>> setupParser) where T : class, new()			{
			var subTreeParser = new XmlReaderStagedEntityParser<T>(completed, (entity, reader) => {
				reader.MoveToContent();
				if (rootAction != null) {
					rootAction(entity, reader);
				}
			});
			subTreeParser.Stage(nodeName, r => {
				subTreeParser.Parse(r.ReadSubtree());
			});
			// setupParser runs once, at registration, after the entity parser has staged its own
			// handler for nodeName.
			setupParser(subTreeParser);
			this.Stage(nodeName, r => {
				subTreeParser.Parse(r.ReadSubtree());
			});
			return this;
		}

		public XmlReaderStagedParser StageSubTree(string nodeName, Action<XmlReaderStagedParser> setupParser)			{
			var subTreeParse = new XmlReaderStagedParser();
			setupParser(subTreeParse);
			this.Stage(nodeName, r => {
				subTreeParse.Parse(r.ReadSubtree());
			});
			return this;
		}

		public virtual void Parse(XmlReader reader)			{
			while (reader.Read()) {
				this.actions.ForEach(item => {
					item(reader);
				});
			}
		}
	}
}
