#!/bin/bash
# Checks of the page that start.sh serves, on the data of tests/data.sql.
cd "$(dirname "$0")"
mysql sysbase < data.sql || exit 1
url=http://127.0.0.1:8080/Default.aspx
passed=0; failed=0
# check NAME TEXT PART...: each PART stands in TEXT
check() {
    local name=$1 text=$2; shift 2
    for part in "$@"; do
        if ! grep -qF -- "$part" <<< "$text"; then
            echo "FAIL $name: no $part"; failed=$((failed + 1)); return
        fi
    done
    passed=$((passed + 1))
}
check design "$(curl -s "$url?iRecNo=1&key=8")" 'var pbDefined=[{"iRecNo":1,"sPbName":"Order"' \
    'var sdOrder=[{"iRecNo":8,"sBillNo":"SO-8 \u003c/script\u003e"}];' 'var thisCompany=[{"sCompanyName":"Acme Ltd","sAddress":"1 Main St","sTel":"555-0100"}];' \
    'dataSourceDefined=[{"sName":"sdOrder","sSql":"select * from sdOrder where iRecNo=@key"}];'
check "request value is a parameter" "$(curl -s "$url?iRecNo=1" --get --data-urlencode "key=0 or 1=1")" 'var sdOrder=[];'
check getPbDefine "$(curl -s "$url?backType=getPbDefine&iRecNo=1")" '{"success":true,"message":null,"tables":[[{"iRecNo":1,"sPbName":"Order","sLodopCode":"LODOP.PRINT_INIT(&apos;order&apos;);'
check getPbDataSource "$(curl -s "$url?backType=getPbDataSource&iRecNo=1&key=7")" \
    '{"success":true,"message":null,"dataset":{"sdOrder":[{"iRecNo":7,"sBillNo":"SO-7"}],"thisCompany":[{"sCompanyName":"Acme Ltd"'
check "failing data source" "$(curl -s "$url?backType=getPbDataSource&iRecNo=2")" '{"success":false,"message":"Table '\''sysbase.noSuchTable'\'' doesn'\''t exist"'
saved=$(curl -s "$url" -d "backType=saveLodopReport&iRecNo=1" --data-urlencode "str=LODOP.PRINT_INIT('a%2Bb%3C%2Fscript%3E');")
check saveLodopReport "${saved:0:1} $(curl -s "$url?backType=getPbDefine&iRecNo=1") $(curl -s "$url?iRecNo=1")" '1 ' \
    '"sLodopCode":"LODOP.PRINT_INIT(&apos;a+b</script>&apos;);"' '"sLodopCode":"LODOP.PRINT_INIT(\u0026apos;a+b\u003c/script\u003e\u0026apos;);"'
check "failing save" "$(head -c 70000 /dev/zero | tr '\0' x | curl -s "$url" -d "backType=saveLodopReport&iRecNo=1" --data-urlencode str@-)" \
    "Data too long for column 'sLodopCode' at row 1"
check "show, print, setup" "$(curl -s "$url?iRecNo=1&otype=show") $(curl -s "$url?iRecNo=1&otype=print") $(curl -s "$url?iRecNo=1&otype=setup")" \
    'window.onload = function () { PrintPreview(); }' 'window.onload = function () { Print(); }' 'window.onload = function () { PrintSetup(); }'
echo "$passed passed, $failed failed"
[ $failed = 0 ]
