#!/usr/bin/env bash
# Starts the Azure Blob storage stand-in (Azurite, from npm) on 127.0.0.1:10000 with fresh data,
# then uploads the blobs that the SQL Server stand-in's Azure rows name.
# The display program reaches it with AzureConnectionString "UseDevelopmentStorage=true".
here=$(cd "$(dirname "$0")" && pwd)
[ -x "$here/node_modules/.bin/azurite-blob" ] || (cd "$here" && npm install --no-audit --no-fund) || exit 1
pkill -f "azurite-blob" 2>/dev/null
rm -rf /tmp/azurite-data
nohup "$here/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort 10000 --location /tmp/azurite-data \
  --skipApiVersionCheck --loose --disableTelemetry --silent > /tmp/azurite.log 2>&1 &
for i in $(seq 100); do python3 "$here/seed.py" 2>/dev/null && exit 0; sleep 0.2; done
cat /tmp/azurite.log >&2; python3 "$here/seed.py"; exit 1
