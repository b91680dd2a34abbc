/*
 * Picks cables from a candidate pool so that each provider connector is joined to the consumer
 * assemblies' connectors. Provider and consumer assemblies are registered first, through
 * AddProvider and AddConsumer or the list properties. SelectConnectingCables then reads each
 * assembly's connector property, split on '+', into lists of connections. Whether one connector
 * type fits another is decided by the first type's "connectsTo" values, which are fetched through
 * the option selector engine and cached in the hashtable given to the constructor. Consumer
 * connectors claimed by an accepted cable are removed from the working list, so no later cable can
 * claim them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
    public class CablesSelector
    {
        private List<OBAssembly> providerAssemblies;
        private List<OBAssembly> consumerAssemblies;
        private List<ElectronicCable> availableElectronicCables;
        private List<ElectronicCable> selectedElectronicCables;
        /// <summary>
        /// Cache from a connector type string to an ArrayList of the type strings it connects to.
        /// It comes from the caller, and new lookups are added to it here, so the caller's table
        /// grows as queries are made.
        /// </summary>
        private Hashtable queriedConnectors;
        private OptionSelectorHandler osHandler;

        public CablesSelector(List<ElectronicCable> availableElectronicCables, OptionSelectorHandler osHandler, Hashtable queriedConnectors)
        {
            this.availableElectronicCables = availableElectronicCables; 
            providerAssemblies = new List<OBAssembly>();
            consumerAssemblies = new List<OBAssembly>();
            selectedElectronicCables = new List<ElectronicCable>();
            this.queriedConnectors = queriedConnectors;
            this.osHandler = osHandler;

        }

        public void AddProvider(OBAssembly providerAssembly)
        {
            providerAssemblies.Add(providerAssembly);
        }
        public void AddConsumer(OBAssembly consumerAssembly)
        {
            consumerAssemblies.Add(consumerAssembly);
        }


       

        /// <summary>
        /// Handles provider connectors in order. For each one, it takes the first cable, in pool
        /// order, whose provider end fits and whose consumer ends all find free consumer
        /// connectors. A provider connector with no such cable adds nothing, so the result can be
        /// shorter than the provider list. The pool is never reduced, so the same cable can be
        /// chosen for several providers.
        /// </summary>
        public List<ElectronicCable> SelectConnectingCables()
        {
            List<ElectronicCableConnection> providerConnectors = GetProviderConnectors();
            // This list shrinks as cables are accepted, so the order of provider connectors
            // affects which consumer connectors are still free for later cables.
            List<ElectronicCableConnection> consumerConnectors = GetConsumerConnectors();
            List<ElectronicCable> selectedCables = new List<ElectronicCable>();

            foreach (ElectronicCableConnection providerConnector in providerConnectors)
            {
                List<ElectronicCable> cables = GetCablesMatchingProvider(providerConnector);

                foreach (ElectronicCable cable in cables)
                {
                    bool ok = CheckCableMatchesConsumers(cable, consumerConnectors);

                    if (ok)
                    {
                        selectedCables.Add(cable);
                        break;
                    }
                }
             }
            return selectedCables;
        }

        /// <summary>
        /// Each '+'-separated part of the cable's consumer type must claim a different consumer
        /// connector. For example, with cable type "A+B" and consumers [X, Y], where A fits X and B
        /// fits Y, both are claimed, both are removed and the method returns true. If B finds no
        /// free connector, it returns false and the list is left as it was. A consumer type with no
        /// parts also returns false.
        /// </summary>
        private bool CheckCableMatchesConsumers(ElectronicCable currentCable, List<ElectronicCableConnection> consumerConnectors)
        {
            bool result = false;
            List<ElectronicCableConnection> mathchingConnectorList = new List<ElectronicCableConnection>();
            string consumerConnectorType = currentCable.ConsumerConnection.ConnectorType;
            char[] splitter = { '+' };
            string[] consumerConnectorTypes = consumerConnectorType.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

            foreach (string s in consumerConnectorTypes)
            {
                bool ok = false;
                foreach (ElectronicCableConnection consumerConnection in consumerConnectors)
                {
                    // The Contains check stops two parts of the same cable from claiming one
                    // connector. The cable part is the source whose connectsTo list must hold the
                    // consumer's type.
                    if (!mathchingConnectorList.Contains(consumerConnection) && CheckConnectionIsValid(s, consumerConnection.ConnectorType))
                    {
                        ok = true;
                        result = true;
                        mathchingConnectorList.Add(consumerConnection);
                        break;
                    }
                }

                if (!ok)
                {
                    result = false;
                    break;
                }
            }

            // Consumers are removed only when every part matched, so a cable that matches only in
            // part leaves the list unchanged for the next candidate.
            if (result)
            {
                foreach (ElectronicCableConnection matchingConnector in mathchingConnectorList)
                {
                    consumerConnectors.Remove(matchingConnector);
                }
            }

            return result;
        }


        /// <summary>
        /// Keeps the argument order: the cable's provider type is the source, and the assembly's
        /// connector type must be in its connectsTo list.
        /// </summary>
        private List<ElectronicCable> GetCablesMatchingProvider(ElectronicCableConnection providerConnection)
        {
            
            List<ElectronicCable> retVal = new List<ElectronicCable>();


            foreach (ElectronicCable cable in availableElectronicCables)
            {
                if (CheckConnectionIsValid(cable.ProviderConnection.ConnectorType,providerConnection.ConnectorType))
                {
                    retVal.Add(cable);
                }
            }
            return retVal;
        }

        private List<ElectronicCableConnection> GetConsumerConnectors()
        {
            // Consumers are read from the up-connector property, while providers use the
            // down-connector property.
            return GetConnectors(ConsumerAssemblies, "electricalUpConnector", ElectronicConnectionDirection.ElectronicConsumer);
        }

        private List<ElectronicCableConnection> GetProviderConnectors()
        {
            return GetConnectors(ProviderAssemblies, "electricalDownConnector", ElectronicConnectionDirection.ElectronicProvider);
        }


        /// <summary>
        /// Builds a list without duplicates of the connectsTo values for each non-empty string
        /// value in the pair. On a cache hit the stored list is used. On a miss the engine is
        /// queried, and the answer is used and cached only when there is exactly one result. With
        /// zero or several results the value contributes nothing, is not cached, and is queried
        /// again on every later call.
        /// </summary>
        private ArrayList GetValidConnectors(PropertyValuePair sourceConnector)
        {
            ArrayList validConnectors = new ArrayList();
            if (sourceConnector != null)
            {
                foreach (ValueItem item in sourceConnector.values)
                {
                    if (!String.IsNullOrEmpty(item.Value as String))
                    {
                        if (queriedConnectors.ContainsKey(item.Value.ToString()))
                        {
                            ArrayList valids = (ArrayList)queriedConnectors[item.Value.ToString()];
                            foreach (String val in valids)
                            {
                                if (!validConnectors.Contains(val))
                                {
                                    validConnectors.Add(val);
                                }
                            }
                        }
                        else
                        {
                            PropertyValueCollection queryProperties = new PropertyValueCollection();
                            queryProperties.Add("connectsTo");
                            OSArticleQueryResultSet set = osHandler.Engine.performQuery("Connectors", "Connectors", item.Value.ToString(), queryProperties);
                            if (set.ResultCount == 1)
                            {
                                PropertyValueCollection pvc;
                                pvc = set[0];
                                ArrayList list = new ArrayList();
                                foreach (ValueItem i in pvc["connectsTo"].values)
                                {
                                    if (!validConnectors.Contains(i.Value.ToString()))
                                    {
                                        validConnectors.Add(i.Value.ToString());
                                    }
                                    list.Add(i.Value.ToString());
                                }

                                // The key cannot already be present here, because ContainsKey
                                // returned false for it above, so Add will not fail on a duplicate
                                // key.
                                queriedConnectors.Add(item.Value.ToString(), list);
                            }
                          
                        }
                    }
                }
            }

            return validConnectors;
        }

        /// <summary>
        /// The test runs one way only: it asks whether connector2 is in connector1's connectsTo
        /// list, and it does not check the reverse. Wrapping connector1 in a PropertyValuePair lets
        /// it reuse the lookup and the cache.
        /// </summary>
        private bool CheckConnectionIsValid(string connector1, string connector2)
        {
            bool result = false;
            PropertyValuePair sourceConnector = new PropertyValuePair("connector", connector1, "connector");
            ArrayList validConnectors = GetValidConnectors(sourceConnector);

            result = validConnectors.Contains(connector2);
            return result;
        }

        /// <summary>
        /// Turns each '+'-separated part of an assembly's connector property into its own
        /// connection with the given direction. For example, "USB+HDMI" gives two connections. A
        /// null list, null assemblies and assemblies without the property are skipped. A missing
        /// value defaults to "", which gives no parts.
        /// </summary>
        private List<ElectronicCableConnection> GetConnectors(List<OBAssembly> assemblyList, string connectorPropertyName, ElectronicConnectionDirection connectionDirection)
        {
            List<ElectronicCableConnection> retVal = new List<ElectronicCableConnection>();
            if (assemblyList != null)
            {
                foreach (OBAssembly assembly in assemblyList)
                {

                    if (assembly != null && assembly.AssemblyProperties != null && assembly.AssemblyProperties.propertyExists(connectorPropertyName))
                    {
                        string connector = (string)assembly.AssemblyProperties[connectorPropertyName].getFirstValueOrDefault("");
                        if (connector != null)
                        {
                            char[] splitter = { '+' };
                            string[] splitConnectors = connector.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string p in splitConnectors)
                            {
                                if (p != "")
                                {
                                    ElectronicCableConnection electronicConnection = new ElectronicCableConnection(connectionDirection, p);
                                    retVal.Add(electronicConnection);
                                }

                            }
                        }

                    }
                }
            }

            return retVal;
        }



        

        /// <summary>
        /// GetConnectors treats a null list as empty and does not throw.
        /// </summary>
        public List<OBAssembly> ProviderAssemblies
        {
            get { return providerAssemblies; }
            set { providerAssemblies = value; }
        }

        public List<OBAssembly> ConsumerAssemblies
        {
            get { return consumerAssemblies; }
            set { consumerAssemblies = value; }
        }

    }
}
