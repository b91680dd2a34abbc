/*
 * Models a cable article as a provider connection and a consumer connection, each holding a
 * connector type string. The constructor always creates both connections with empty types. When an
 * article collection is given, it copies the "electricalUpConnector" property into the provider
 * and the "electricalDownConnector" property into the consumer. ToString joins the article id and
 * name with both connector types.
 */
using System;

namespace MELTAZA.ELNOREN.Editors
{
	public class ElectronicCable
	{
		private ElectronicCableConnection providerConnection;
		private ElectronicCableConnection consumerConnection;
		private MELTAZA.ELNOREN.Data.PropertyValueCollection cableArticle;


		/// <summary>
		/// With no article, both connector types stay empty.
		/// </summary>
		public ElectronicCable() : this(null)
		{
			
		}

		public ElectronicCable(MELTAZA.ELNOREN.Data.PropertyValueCollection cableArticle)
		{
			providerConnection = new ElectronicCableConnection(ElectronicConnectionDirection.ElectronicProvider, "");
			consumerConnection = new ElectronicCableConnection(ElectronicConnectionDirection.ElectronicConsumer, "");

			this.cableArticle = cableArticle;
			if ( this.cableArticle != null )
			{
				PopulateProviderFromArticle();
				PopulateConsumerFromArticle();
			}
		}

		private void PopulateProviderFromArticle()
		{
			PopulateConnectorsFromArticleProperty(providerConnection, "electricalUpConnector");
		}

		private void PopulateConsumerFromArticle()
		{
			PopulateConnectorsFromArticleProperty(consumerConnection, "electricalDownConnector");
		}

		/// <summary>
		/// If the property is missing, the target keeps its current type, which is empty after
		/// construction; otherwise the first value is cast to string, with "" passed as the
		/// default.
		/// </summary>
		private void PopulateConnectorsFromArticleProperty(ElectronicCableConnection targetConnection, string connectorPropertyName)
		{
			if ( (cableArticle != null) && (cableArticle.propertyExists(connectorPropertyName)) )
			{
				string connectorValueText = (string)cableArticle[connectorPropertyName].getFirstValueOrDefault( "" );
				targetConnection.ConnectorType = connectorValueText;
			}
		}

		public override string ToString()
		{
			string strText = "";

			if ( cableArticle != null )
			{
				// Any exception while reading ElementID or ElementName is swallowed and the text
				// stays empty, so the connector parts still print.
				try
				{
					strText = "Article: " + cableArticle.ElementID + " " + cableArticle.ElementName;
				}
				catch (System.Exception)
				{
				}
			}

			if ( ProviderConnection != null )
			{
				// The separator goes only between parts, so a cable without an article gives
				// "Provider: X, Consumer: Y".
				if ( strText != "" )
				{
					strText += ", ";
				}

				strText += ("Provider: " + ProviderConnection.ConnectorType);
			}

			if ( ConsumerConnection != null )
			{
				if ( strText != "" )
				{
					strText += ", ";
				}

				strText += ("Consumer: " + ConsumerConnection.ConnectorType);
			}

			return strText;
		}

		#region Properties

		public ElectronicCableConnection ProviderConnection
		{
			get
			{
				return providerConnection;
			}

		}

		public ElectronicCableConnection ConsumerConnection
		{
			get
			{
				return consumerConnection;
			}

		}

		public MELTAZA.ELNOREN.Data.PropertyValueCollection CableArticle
		{
			get
			{
				return cableArticle;
			}

		}


		#endregion
	}

	public class ElectronicCableConnection
	{
		private ElectronicConnectionDirection connectionDirection;
		private string connectorType = "";

		public ElectronicCableConnection(ElectronicConnectionDirection connectionDirection, string connectorType)
		{
			this.connectorType = connectorType;
			this.connectionDirection = connectionDirection;
		}

		#region Properties
		public string ConnectorType
		{
			get
			{
				return connectorType;
			}
			set
			{
				connectorType = value;
			}

		}

		public ElectronicConnectionDirection ConnectionDirection
		{
			get
			{
				return connectionDirection;
			}
			set
			{
				connectionDirection = value;
			}

		}

		#endregion

		/// <summary>
		/// Direction name first, then the type; an empty type gives, for example,
		/// "ElectronicProvider " with a trailing space.
		/// </summary>
		public override string ToString()
		{
			return this.ConnectionDirection.ToString() + " " + this.ConnectorType;
		}	
	}
}
